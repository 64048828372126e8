/*
 * Wraps one integer as the JSON object {"filterEvent": n}; WMIHelper builds it both to start and
 * to stop BIOS event listening, with no validation.
 */
using Newtonsoft.Json;
using Constants = Ixvevo.Bridge.Client.SDKs.WMISDK.Constants;

namespace Ixvevo.Bridge.Client.SDKs.WMISDK.JsonObjects
{
    public sealed class FilterBiosEventRequest
    {
        [JsonProperty(PropertyName = Constants.FilterEventJsonName)]
        public int FilterEvent { get; set; }

        public FilterBiosEventRequest(int filterEvent)
        {
            FilterEvent = filterEvent;
        }

    }
}
