namespace IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro
{
    /// <summary>
    /// Mouse macro buttons; M1 is 1 (callers subtract 1 to index the button list).
    /// </summary>
    public enum MKey
    {
        M1 = 1,
        M2,
        M3,
        M4,
        M5,
        M6,
        M7,
        M8,
        M9,
        M10,
        M11,
        LB,
        LE,
        LT,
        MB,
        RT,
        UP
    }
}
