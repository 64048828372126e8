/*
 * Checks and holds the property, class, filter and namespace of a WMI property query. WMIHelper
 * builds this same request for both the single-value and multi-value commands, so only the command
 * number tells them apart. WMIHelper serializes the object with Newtonsoft.Json before sending it.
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
    public sealed class GetWmiPropertyValueRequest
    {
        [JsonProperty(PropertyName = Constants.PropertyJsonName)]
        public string Property { get; set;}

        [JsonProperty(PropertyName = Constants.WmiClassJsonName)]
        public string WmiClass { get; set;}

        [JsonProperty(PropertyName = Constants.FilterJsonName)]
        public string Filter { get; set;}

        [JsonProperty(PropertyName = Constants.WmiNamespaceJsonName)]
        public string WmiNamespace { get; set;}

        /// <summary>
        /// Checks run in the order property, class, namespace, and the first failure throws. For
        /// example, with property and class both empty, the error names Property. The filter is
        /// never rejected.
        /// </summary>
        public GetWmiPropertyValueRequest(string inProperty, string inWmiClass, string inFilter, string inWmiNamespace)
        {
            string methodName = "GetWmiPropertyValueRequest";
            var    utilHelper = new UtilHelper(SystemInformationEventSource.Log, WMIServiceErrors.ErrorMessages);

            if (string.IsNullOrEmpty(inProperty))
            {
                ArgumentNullException argException = new ArgumentNullException(nameof(Property));
                throw utilHelper.GenerateException(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }

            if (string.IsNullOrEmpty(inWmiClass))
            {
                ArgumentNullException argException = new ArgumentNullException(nameof(WmiClass));
                throw utilHelper.GenerateException(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }

            // Null and empty both end up as null, so an empty filter serializes the same as an
            // omitted one.
            if (string.IsNullOrEmpty(inFilter))
            {
                inFilter = null;
            }

            // An explicit null or empty namespace throws, even though WMIHelper's methods default
            // the namespace to ROOT\CIMV2 when it is left out.
            if (string.IsNullOrEmpty(inWmiNamespace))
            {
                ArgumentNullException argException = new ArgumentNullException(nameof(WmiNamespace));
                throw utilHelper.GenerateException(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }

            Property      = inProperty;
            WmiClass      = inWmiClass;
            Filter        = inFilter;
            WmiNamespace  = inWmiNamespace;
        }

    }
}
