namespace IXVEVO.Omen.LCDDisplayModule.Enums
{
    /// <summary>
    /// The LCD page's menu entries; their names are the menu items' data and automation ids.
    /// </summary>
    public enum LCDDisplayMenuMode
    {
        LCDDisplay,
        PowerOn,
        Settings
    }
}
