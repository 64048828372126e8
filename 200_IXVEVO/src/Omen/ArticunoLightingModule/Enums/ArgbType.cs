namespace IXVEVO.Omen.ArticunoLightingModule.Enums
{
    /// <summary>
    /// Argb Type
    /// </summary>
    public enum ArgbType
    {
        /// <summary>
        /// Gen 2 Argb Light.
        /// </summary>
        Gen2Argb = 0,

        /// <summary>
        /// Legacy Argb Light.
        /// </summary>
        LegacyArgb,
    }
}
