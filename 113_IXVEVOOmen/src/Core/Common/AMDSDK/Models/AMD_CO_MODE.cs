namespace IXVEVO.Omen.Core.Common.AMDSDK.Models
{
    /// <summary>
    /// Curve optimizer mode, as stored in the CoreMode registry value (0 all cores, 1 per core).
    /// </summary>
    public enum AMD_CO_MODE
    {
        ALL_CORE = 0,
    }
}
