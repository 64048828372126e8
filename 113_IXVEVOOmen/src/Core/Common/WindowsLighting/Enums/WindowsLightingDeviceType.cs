namespace IXVEVO.Omen.Core.Common.WindowsLighting.Enums
{
    /// <summary>
    /// List;ambadevicetype
    /// Named by WLdevicetype
    /// </summary>
    public enum WindowsLightingDeviceType
    {
        /// <summary>
        /// WINDOWSLIGHT_UNKNOWN
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// WINDOWSLIGHT_FULL4ZONE
        /// </summary>
        AllStar = 1,
        /// <summary>
        /// WINDOWSLIGHT_4ZONE
        /// </summary>
        FourZone = 2,
        /// <summary>
        /// WINDOWSLIGHT_VOCKO
        /// </summary>
        Voco = 3,
        /// <summary>
        /// WINDOWSLIGHT_MEGADRIVE
        /// </summary>
        MegaDrive = 4,
        /// <summary>
        /// WINDOWSLIGHT_SNOWBALL
        /// </summary>
        Snowball = 5,
        /// <summary>
        /// WINDOWSLIGHT_DAISYCHAIN
        /// </summary>
        DaisyChain = 6
    }
}
