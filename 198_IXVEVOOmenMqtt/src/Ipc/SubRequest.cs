/*
 * Defines two request types for topic subscription over IPC. Each one fixes Type at construction
 * to the matching IMqtt.Type constant and stores the given endpoint as Topic.
 */
namespace IXVEVO.Omen.Mqtt.Ipc
{
    using System;
    using IXVEVO.Omen.IMqtt;
    using Newtonsoft.Json;

    [Serializable]
    public class SubRequest : IRequest
    {
        public SubRequest(string endpoint)
        {
            // The setters are public, so Type can be changed after construction; only the
            // constructor guarantees the subscribe value.
            Type = IMqtt.Type.SUBSCRIBE;
            Topic = endpoint;
        }

        [JsonProperty]
        public string Type { get; set; }

        [JsonProperty]
        public string Topic { get; set; }
    }

    [Serializable]
    public class UnsubRequest : IRequest
    {
        public UnsubRequest(string endpoint)
        {
            Type = IMqtt.Type.UNSUBSCRIBE;
            Topic = endpoint;
        }

        [JsonProperty]
        public string Type { get; set; }

        [JsonProperty]
        public string Topic { get; set; }
    }
}
