namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    /// <summary>
    /// These are the keys of OverlayDataInfo.CrosshairStyleTable.
    /// </summary>
    public enum CrosshairStyle
    {
        Dot,
        Cross,
        Side,
        X,
        Circle,
        CircleDot,
        Sight,
        StretchDot,
        StretchCross,
        Small,
        Medium,
        Large,
        Chevron,
        Ring,
        Outline,
        Center
    }
}
