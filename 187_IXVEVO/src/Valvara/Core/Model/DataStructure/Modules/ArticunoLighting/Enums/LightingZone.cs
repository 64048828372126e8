namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums
{
    /// <summary>
    /// Defines the lighting zone mapping to different parts of the product, like lighting bar, arm lighting, etc.
    /// </summary>
    public enum LightingZone
    {
        /// <summary>
        /// The zones are numbered 0–6. The ARGB headers come after the fixed zones.
        /// </summary>
        Logo = 0,
        InternalBar,
        FrontFan,
        CpuFan,
        ARGB_1,
        ARGB_2,
        ARGB_3
    }
}
