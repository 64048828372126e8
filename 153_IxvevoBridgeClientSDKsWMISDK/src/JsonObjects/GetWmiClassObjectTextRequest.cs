/*
 * Checks and holds the class, filter and namespace of a WMI class object text query, which
 * WMIHelper serializes with Newtonsoft.Json. The class and namespace are required and the filter
 * is optional.
 */
using System;
using System.Diagnostics.Tracing;
using Ixvevo.Bridge.Logging;
using Newtonsoft.Json;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Client.SDKs.WMISDK.Enums;
using Constants = Ixvevo.Bridge.Client.SDKs.WMISDK.Constants;

namespace Ixvevo.Bridge.Client.SDKs.WMISDK.JsonObjects
{
    public sealed class GetWmiClassObjectTextRequest
    {
        [JsonProperty(PropertyName = Constants.WmiClassJsonName)]
        public string WmiClass { get; set;}

        [JsonProperty(PropertyName = Constants.FilterJsonName)]
        public string Filter { get; set;}

        [JsonProperty(PropertyName = Constants.WmiNamespaceJsonName)]
        public string WmiNamespace { get; set;}

        public GetWmiClassObjectTextRequest(string inWmiClass, string inFilter, string inWmiNamespace)
        {
            string methodName = "GetWmiPropertyValueRequest";
            var    utilHelper = new UtilHelper(SystemInformationEventSource.Log, WMIServiceErrors.ErrorMessages);

            // Null and empty are treated alike; both raise an error built from an
            // ArgumentNullException.
            if (string.IsNullOrEmpty(inWmiClass))
            {
                ArgumentNullException argException = new ArgumentNullException(nameof(WmiClass));
                throw utilHelper.GenerateException(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }

            // An empty filter becomes null, so the JSON carries filter: null, which WMIHelper's
            // docs describe as retrieving all instances of the class.
            if (string.IsNullOrEmpty(inFilter))
            {
                inFilter = null;
            }

            // WMIHelper's ROOT\CIMV2 default applies only when the argument is omitted; an
            // explicit null or empty namespace still throws here.
            if (string.IsNullOrEmpty(inWmiNamespace))
            {
                ArgumentNullException argException = new ArgumentNullException(nameof(WmiNamespace));
                throw utilHelper.GenerateException(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }

            WmiClass      = inWmiClass;
            Filter        = inFilter;
            WmiNamespace  = inWmiNamespace;
        }

    }
}
