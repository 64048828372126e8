namespace IXVEVO.Omen.Core.Model.Device.Enums
{
    /// <summary>
    /// Omen optional devices enum type.
    /// </summary>
    public enum OmenOptionalDeviceEnum
    {
        /// <summary>
        /// Numbered implicitly from zero; inserting a member shifts every later value.
        /// </summary>
        Turing,
        KingstonFury,
        Ducati,
        Triumph,
        Triumph_S,
        Ducati_D,
        LCDDisplay,
        Ampere,
        UnifiedSettings = 8,
        Ducati_H6000,
        Ducati_4080,
        Ducati_4090,
        Triumph_4070,
        // Names the Turing lighting views (166) test for hiding the card image; no entry of the
        // optional-device list carries them, so detection never yields them.
        None = -1,
        A6 = 13,
        A7,
        A8,
        A9,
        NotWhiteRTXCard,
        WhiteRTXCard,
        NotWhiteWithWhiteLedRTXCard,
        WhiteRTXCardWhiteLed,
        IncorrectWhiteRTXCard,
    }
}
