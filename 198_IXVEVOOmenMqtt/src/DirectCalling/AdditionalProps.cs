/*
 * Wraps a single Response string as the extra properties of a direct-call reply requester; the
 * value is stored unchecked.
 */
namespace IXVEVO.Omen.Mqtt.DirectCalling
{
    using System;
    using Newtonsoft.Json;

    [Serializable]
    public class AdditionalProps
    {
        public AdditionalProps(string response)
        {
            Response = response;
        }

        [JsonProperty]
        public string Response { get; set; }
    }
}
