namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums
{
    /// <summary>
    /// Values are sent to the monitor as is. None has no corner item.
    /// </summary>
    public enum FPSCounterLocation
    {
        None = 0x00,
        TopLeft = 0x01, //Left - top
        TopRight = 0x02, //Right - top
        BottomLeft = 0x03,  //Left - Bottom
        BottomRight = 0x04  //Right - Bottom
    }
}
