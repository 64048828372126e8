namespace IXVEVO.Omen.Background.NoctaliLightingBg
{
    /// <summary>
    /// Top-level storage key under which the zone settings are read ("Profile\&lt;Zone&gt;").
    /// </summary>
    public enum ProfileData
    {
        Profile
    }
}
