namespace  IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Holds init paramters for mqtt
    /// </summary>
    [System.Serializable]
    public class MqttInit
    {
        /// <summary>
        /// All four values are plain settable strings, and none is checked here.
        /// </summary>
        public string UserId { get; set; }
        public string AccessToken { get; set; }
        public string DeviceId { get; set; }
        public string ThingName { get; set; }
    }
}
