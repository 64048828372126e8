/*
 * String constants: version strings for the SDKs and devices, relative paths of voice-sample WAV
 * files, screen and event names, and display names of video and audio effects.
 */
namespace IXVEVO.Omen.Core.UI.Common.Consts
{
    public static class OmenBroadcastConsts
    {
        /// <summary>
        /// These are const strings, so their values are copied into every assembly that uses them
        /// at compile time. Changing one requires rebuilding those assemblies.
        /// </summary>
        public const string VIDEO_SDK_VER = "1.0.2";
        public const string AUDIO_SDK_VER = "1.0.2";
        public const string COMMON_SDK_VER = "1.0.3";

        public const string DEVICE_VIDEO_VER = "1.0.5";

        public const string DEVICE_AUDIO_VER = "1.1";

        /// <summary>
        /// Each path begins with a backslash. Path.Combine treats such a string as rooted and drops
        /// the base folder, so these paths must be joined by concatenation to a base that has no
        /// trailing backslash.
        /// </summary>
        public const string AIR_CONDITIONING_WAV = "\\Assets\\VoiceSample\\Air_conditioning.wav";

        public const string ECHO_WAV = "\\Assets\\VoiceSample\\Echo.wav";

        public const string FAN_ECHO_WAV = "\\Assets\\VoiceSample\\Fan_Echo.wav";

        public const string TYPING_WAV = "\\Assets\\VoiceSample\\Typing.wav";

        public const string TYPING_ECHO_WAV = "\\Assets\\VoiceSample\\Typing_Echo.wav";

        /// <summary>
        /// SCREEN_NAME is CAM_VOICE_ENHANCER with a leading slash, so the two must change together.
        /// </summary>
        public const string SCREEN_NAME = "/CamVoiceEnhancer";
        public const string CAM_VOICE_ENHANCER = "CamVoiceEnhancer";
        public const string EFFECT_TURNED_ON = "EffectTurnedOn";
        public const string NA = "NA";
        /*EventKey */
        public const string BACKGROUND_REMOVE = "Background Remove";
        public const string BACKGROUND_BLUR = "Background Blur";
        public const string BACKGROUND_REPLACEMENT = "Background replacement";
        public const string AUTO_FRAME = "Auto Frame";
        public const string VIDEO_NOISE_REMOVAL = "Video Noise Removal";
        public const string VIDEO_SUPER_RESOLUTION = "Video Super Resolution";
        public const string EYE_CONTACT = "Eye Contact";

        /// <summary>
        /// Speaker and Mic keys differ only in their bracketed suffix, so each one is a separate
        /// event key.
        /// </summary>
        public const string NOISE_REMOVAL_SPEAKER = "Noise Removal (Speaker)";
        public const string NOISE_REMOVAL_MIC = "Noise Removal (Mic)";
        public const string ECHO_REMOVAL_SPEAKER = "Echo Removal (Speaker)";
        public const string ECHO_REMOVAL_MIC = "Echo Removal (Mic)";

        public const string SCREEN_TIME = "ScreenTime";
        public const string CAMERA_CLICKED = "CameraClicked";
        public const string MICROPHONE_CLICKED = "MicrophoneClicked";
        public const string SPEAKER_CLICKED = "SpeakerClicked";
    }
}
