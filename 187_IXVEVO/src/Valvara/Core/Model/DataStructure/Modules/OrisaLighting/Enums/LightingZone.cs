namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Enums
{
    /// <summary>
    /// Defines the lighting zone mapping to different parts of the product, like lighting bar, arm lighting, etc.
    /// </summary>
    public enum LightingZone
    {
        /// <summary>
        /// Numbered 0–4. LiquidCooler is 4, which Articuno uses for ARGB_1.
        /// </summary>
        Logo = 0,
        InternalBar,
        FrontFan,
        CpuFan,
        LiquidCooler
    }
}
