namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    /// <summary>
    /// The values skip 2 and 5. Keep the numbers exactly as they are rather than treating them as
    /// an index.
    /// </summary>
    public enum FPSCounterLocation
    {
        None = 0,
        TopLeft = 1,
        // Between TopLeft and TopRight (Ewok's reset position); value not given by any file; check on hardware
        North = 2,
        TopRight = 3,
        BottomLeft = 4,
        // Between BottomLeft and BottomRight (JawaDisplayModule's default counter position).
        CenterBottom = 5,
        BottomRight = 6,
        Disable = 7,
        LeftBottom = 8,
        LeftTop = 9,
        RightBottom = 10,
        RightTop = 11,
    }
}
