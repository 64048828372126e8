namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.Enums
{
    /// <summary>
    ///  Defines the headset settings 
    /// </summary>
    public enum HeadsetSettings
    {
        /// <summary>
        /// Red Led
        /// </summary>
        RedLedOnOff = 2,

        /// <summary>
        /// Beep On/Off
        /// </summary>
        BeepOnOff = 3,

        /// <summary>
        /// AutoMute Status
        /// </summary>
        AutoMuteOnOff = 4,
    }
}
