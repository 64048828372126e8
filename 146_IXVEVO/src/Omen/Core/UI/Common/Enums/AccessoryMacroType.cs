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
    }
}
