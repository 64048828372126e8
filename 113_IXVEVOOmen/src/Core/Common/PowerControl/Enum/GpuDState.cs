namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Numbering starts at 1 explicitly, so 0 is not a valid state and a default value matches no
    /// member.
    /// </summary>
    public enum GpuDState : byte
    {
        D1 = 0x1,
        D2,
        D3,
        D4,
        D5,
        // Fixed GPU level byte sent after the D-state in the set-TGP/PPAB command (0x57, as
        // PowerControlBase.SetTgpPpabAsync sends).
        Dynamic_Boost_level = 0x57
    }
}
