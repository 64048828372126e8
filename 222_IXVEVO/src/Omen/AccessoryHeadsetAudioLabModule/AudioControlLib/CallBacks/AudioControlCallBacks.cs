using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Structures;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.CallBacks
{
    /// <summary>
    /// Peak meter value (0..1) of the speaker or microphone endpoint.
    /// </summary>
    public delegate void AudioPeekMeterCallBack(AudioDataFlow audioFlow, float value);

    /// <summary>
    /// Volume or mute change of the speaker or microphone endpoint.
    /// </summary>
    public delegate void AudioVolumeCallBack(AudioVolumeNotificationData data);

    /// <summary>
    /// State change of an audio endpoint.
    /// </summary>
    public delegate void AudioDeviceStateCallBack(AudioDeviceChangeData data);
}
