namespace IXVEVO.Omen.Core.Common.Monitor
{
    /// <summary>
    /// Manufacturer-specific VCP codes (MCCS range 0xE0-0xFF) of the dynamic crosshair.
    /// </summary>
    public enum VCPCode : uint
    {
        DynCrosshair_OSD = 0xE0,
        DynCrosshair_X = 0xE1,
        DynCrosshair_Y = 0xE2
    }
}
