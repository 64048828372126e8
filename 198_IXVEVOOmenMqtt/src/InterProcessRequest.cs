/*
 * Carries a single request string between processes. MQTT_PROCESS_REQUEST lists the known values,
 * but the constructor accepts any string.
 */
namespace IXVEVO.Omen.Mqtt
{
    using System;
    using IXVEVO.Omen.IMqtt;
    using Newtonsoft.Json;

    public static class MQTT_PROCESS_REQUEST
    {
        /// <summary>
        /// The field name and its value differ: RESTART_MQTT holds "RESTART_ME".
        /// </summary>
        public static readonly string RESTART_MQTT = "RESTART_ME";
        public static readonly string LAUNCH_COMPLETE = "LAUNCH_COMPLETE";
    }

    [Serializable]
    public class InterProcessRequest : IInterProcessRequest
    {
        public InterProcessRequest(string request)
        {
            MqttProcessRequest = request;
        }

        [JsonProperty]
        public string MqttProcessRequest { get; set; }

    }
}
