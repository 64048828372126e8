using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Enums;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Structures
{
    /// <summary>
    /// Volume change reported by Windows for an endpoint; MasterVolume is 0..1.
    /// </summary>
    public class AudioVolumeNotificationData
    {
        public float MasterVolume { get; set; }
        public bool Muted { get; set; }
    }

    /// <summary>
    /// State change of an audio endpoint with the endpoint properties the page checks.
    /// </summary>
    public class AudioDeviceChangeData
    {
        public string PKEY_AudioEndpoint_HWID { get; set; }
        public string PKEY_AudioEndpoint_JackSubType { get; set; }
        public AudioDeviceState DeviceState { get; set; }
    }
}
