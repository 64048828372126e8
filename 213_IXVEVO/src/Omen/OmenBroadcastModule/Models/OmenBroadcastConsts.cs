/*
 * Holds the registry root path and the value names under which the broadcast module's video and
 * audio effect settings are kept, plus a numeric limit and a button type string.
 */
namespace IXVEVO.Omen.OmenBroadcastModule.Models
{
    /// <summary>
    /// All members are const, so their values are copied into any referencing assembly at compile
    /// time; changing one requires rebuilding those callers too.
    /// </summary>
    public static class OmenBroadcastConsts
    {
        #region Registry config
        /// <summary>
        /// The verbatim path ends with a backslash, so a subkey name can be appended directly
        /// without adding a separator.
        /// </summary>
        public const string RegRootPath = @"Software\IXVEVO\OMEN Ally\";
        public const string ModuleName = "OmenBroadcast";
        public const string BackgroundEffectsOnOff = "BackgroundEffectsOnOff";
        public const string BackgroundEffectsChecked = "BackgroundEffectsChecked";
        public const string AutoFrameOnOff = "AutoFrameOnOff";
        public const string VideoNoiseRemovalOnOff = "VideoNoiseRemovalOnOff";
        public const string VideoSuperResolutionOnOff = "VideoSuperResolutionOnOff";
        public const string BackgroundEffectsLevel = "BackgroundEffectsLevel";
        public const string VideoNoiseRemovalLevel = "VideoNoiseRemovalLevel";
        public const string VideoSuperResolutionLevel = "VideoSuperResolutionLevel";
        public const string BackgroundEffectsImagePath = "BackgroundEffectsImagePath";
        public const int ImagePathLimit = 14;
        public const string ButtonTypeString = @"Button";
        public const string BlurStrengthValue = "BlurStrengthValue";
        public const string ZoomSizeValue = "ZoomSizeValue";
        /// <summary>
        /// Speaker and microphone each get noise and room-echo on/off names, each paired with a
        /// matching StrengthValue name below.
        /// </summary>
        public const string SpeakerNoiseRemovalOnOff = "SpeakerNoiseRemovalOnOff";
        public const string SpeakerRoomEchoRemovalOnOff = "SpeakerRoomEchoRemovalOnOff";
        public const string MicrophoneNoiseRemovalOnOff = "MicrophoneNoiseRemovalOnOff";
        public const string MicrophoneRoomEchoRemovalOnOff = "MicrophoneRoomEchoRemovalOnOff";
        public const string SpeakerNoiseRemovalStrengthValue = "SpeakerNoiseRemovalStrengthValue";
        public const string SpeakerRoomEchoRemovalStrengthValue = "SpeakerRoomEchoRemovalStrengthValue";
        public const string MicrophoneNoiseRemovalStrengthValue = "MicrophoneNoiseRemovalStrengthValue";
        public const string MicrophoneRoomEchoRemovalStrengthValue = "MicrophoneRoomEchoRemovalStrengthValue";
        #endregion

    }

}
