/*
 * Audio processing commands: start, stop, effect, intensity and restart for the microphone and the
 * speaker, device updates, GA and VAD toggles, and alias names.
 */
namespace IXVEVO.Omen.Core.Common.VirtualAudio.Enum
{
    public enum PipeCommand
    {
        /// <summary>
        /// Values are implicit from 0 in declaration order, so STOP_MIC_GA is 15; inserting a
        /// member renumbers every later one.
        /// </summary>
        START_MIC_PROCESSING,
        STOP_MIC_PROCESSING,
        SET_MIC_PROC_EFFECT,
        SET_MIC_PROC_INTENSITY,
        RESTART_MIC_PROCESSING,

        START_SPEAKER_PROCESSING,
        STOP_SPEAKER_PROCESSING,
        /// <summary>
        /// The speaker pair lists intensity (7) before effect (8), the reverse of the microphone
        /// pair (effect 2, intensity 3).
        /// </summary>
        SET_SPEAKER_PROC_INTENSITY,
        SET_SPEAKER_PROC_EFFECT,

        RESTART_SPEAKER_PROCESSING,

        UPDATE_MICROPHONE_DEVICE,
        UPDATE_SPEAKER_DEVICE,

        START_SPEAKER_GA,
        STOP_SPEAKER_GA,
        START_MIC_GA,
        STOP_MIC_GA,

        AudioSpeakerSwitch,
        AudioMicSwitch,
        StartVadMicLeverage,
        StopVadMicLeverage,
        StartVadRedirectMicLeverage,
        StopVadRedirectMicLeverage,

        // The names the helper, the background plug-in and the UI use for the commands above.
        StartMicrophoneProcessing = START_MIC_PROCESSING,
        /// <summary>
        /// Each alias shares its target's value, so parsing either name gives the same command, but
        /// turning the value back into a string may give either name.
        /// </summary>
        StopMicrophoneProcessing = STOP_MIC_PROCESSING,
        SetMicrophoneProcessingEffect = SET_MIC_PROC_EFFECT,
        SetMicrophoneProcessingIntensity = SET_MIC_PROC_INTENSITY,
        RestartMicrophoneProcessing = RESTART_MIC_PROCESSING,
        StartSpeakerProcessing = START_SPEAKER_PROCESSING,
        StopSpeakerProcessing = STOP_SPEAKER_PROCESSING,
        SetSpeakerProcessingIntensity = SET_SPEAKER_PROC_INTENSITY,
        SetSpeakerProcessingEffect = SET_SPEAKER_PROC_EFFECT,
        RestartSpeakerProcessing = RESTART_SPEAKER_PROCESSING,
        UpdateMicrophone = UPDATE_MICROPHONE_DEVICE,
        UpdateSpeaker = UPDATE_SPEAKER_DEVICE,
    }
}
