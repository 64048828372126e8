namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    /// <summary>
    /// Explicit values 0 to 7; Shortcut is the default.
    /// </summary>
    public enum AccessoryMacroType
    {
        Shortcut = 0,
        Multikey = 1,
        Launcher = 2,
        MediaKey = 3,
        DPI = 4,
        Text = 5,
        Mouse = 6,
        Keyboard = 7,
        Assigned = 8,
        // Macro kinds the V3 keyboard macro screens (037) offer beyond the ones above.
        Presets = 9,
        AudioMacro = 10,
        MuteMicrophone = 11,
        PerformanceMode = 12,
        // Macro modes the V3 mouse macro screens (158) offer.
        Normal = 13,
        Combo = 14,
        RunOnce = 15,
        Toggle = 16,
        DoubleClick = 17,
    }
}
