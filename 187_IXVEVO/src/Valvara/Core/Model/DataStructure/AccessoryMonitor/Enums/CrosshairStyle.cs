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
        Center,
        // Bit order of the 042 display model's VCP style table (bit 0, 1, 2).
        NORMAL,
        AIM,
        CROSS_POINT,
        // Style keys of the 042 overlay screens (MegaDrive, Cirrus and the base overlay list); the
        // device bits come from each model's style table order, not from these values.
        None,
        Plus,
        GXPCrosshair0,
        GXPCrosshair1,
        GXPCrosshair2,
        GXPCrosshair3,
        GXPCrosshair4,
        Smoke,
        Flame,
        Jukebox,
        OmenBurger,
        Crosshair_PUBG,
        Crosshair_CS
    }
}
