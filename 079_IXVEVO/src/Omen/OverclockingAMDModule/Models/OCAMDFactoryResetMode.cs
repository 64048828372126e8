namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    /// <summary>
    /// Overclocking mode recorded with the "LegacyOCAMD" system-vital entry: factory values or
    /// the user's multiplier and voltage.
    /// </summary>
    public enum OCAMDFactoryResetMode
    {
        Default,
        Custom
    }
}
