/*
 * Lets page script call public methods of a host object by name through reflection. GetMethods
 * lists the callable names. RunMethod takes a method name and a JSON array of per-argument JSON
 * strings, converts each to the matching parameter type, invokes the method and returns its result
 * as JSON, awaiting it first if it is a Task. Both directions use one shared camelCase setting,
 * which JsBridgeBaseMessageSender also uses for pushed messages.
 */
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using static IXVEVO.Omen.Core.Common.Extensions.LoggingExtensions;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility
{
    public class JsBridgeBase
    {
        /// <summary>
        /// Public so that the message sender serializes with the same camelCase names, e.g. a
        /// property Text is written as "text".
        /// </summary>
        public static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings { ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() } };
        private readonly WebView2 _webView2;
        private readonly object _bridgeClass;
        private readonly Type _bridgeClassType;

        public JsBridgeBase(object bridgeClass, WebView2 webView2)
        {
            _webView2 = webView2;
            _bridgeClass = bridgeClass;
            _bridgeClassType = _bridgeClass.GetType();
        }

        /// <summary>
        /// Type.GetMethods returns all public methods, so the list also holds inherited object
        /// members and property accessors, and an overloaded name appears once per overload.
        /// </summary>
        public string[] GetMethods() => _bridgeClassType.GetMethods().Select(m => m.Name).ToArray();

        public async Task<string> RunMethod(string methodName, string argsJson)
        {
            // Each array element is itself JSON, e.g. ["5","{\"text\":\"hi\"}"] yields the int 5
            // and a BridgeMessage whose Text is "hi".
            var args = JsonConvert.DeserializeObject<string[]>(argsJson, _jsonSerializerSettings);
            // Lookup is by name alone, so public method names on the bridge object must be unique;
            // an overloaded name makes GetMethod throw.
            var method = _bridgeClassType.GetMethod(methodName);
            var typedArgs = _bridgeClassType.GetMethod(methodName).GetParameters();

            // On a count mismatch the error is logged and null is returned, so the caller gets
            // null and not an exception.
            if (typedArgs.Length != args.Length)
            {
                this.LogError($"Wrong number of arguments, expected: {typedArgs.Length} but got: {args.Length}");
                return null;
            }

            var finalArgs = new object[args.Length];

            for (var i = 0; i < finalArgs.Length; i++)
            {

                var converted = JsonConvert.DeserializeObject(args[i], typedArgs[i].ParameterType, _jsonSerializerSettings);
                finalArgs[i] = converted;
            }

            // A void method returns null here, which serializes to "null".
            var result = method.Invoke(_bridgeClass, finalArgs);

            // async methods return a generic Task, which we await and then access the Result parameter to gather it's result
            if (result is Task resultTypedTask)
            {
                await resultTypedTask;

                // Result is read by reflection because the task's type argument is not known at
                // compile time; if no Result property exists, null is serialized.
                var taskResult = resultTypedTask.GetType().GetProperty("Result");
                return JsonConvert.SerializeObject(taskResult?.GetValue(resultTypedTask), _jsonSerializerSettings);
            }

            // otherwise return the value directly
            return JsonConvert.SerializeObject(result, _jsonSerializerSettings);
        }
    }
}
