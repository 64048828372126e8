/*
 * Reports the outcome of an inter-process call as a status string plus an error reason. Both are
 * stored as given, and nothing enforces a link between them.
 */
namespace IXVEVO.Omen.Mqtt.Ipc
{
    using System;
    using IXVEVO.Omen.IMqtt;
    using Newtonsoft.Json;

    [Serializable]
    public class Response : IResponse
    {
        public Response(string status, string reason)
        {
            Status = status;
            ErrorReason = reason;
        }

        [JsonProperty]
        public string Status { get; set; }

        [JsonProperty]
        public string ErrorReason { get; set; }
    }
}
