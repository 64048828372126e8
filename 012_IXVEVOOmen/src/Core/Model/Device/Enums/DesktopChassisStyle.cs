namespace IXVEVO.Omen.Core.Model.Device.Enums
{
    /// <summary>
    /// Chassis style enum
    /// </summary>
    public enum DesktopChassisStyle
    {
        /// <summary>
        /// Numbered implicitly from zero; inserting a member shifts every later value.
        /// </summary>
        Black_Base,
        Black_Metal,
        Black_Glass,
        White_Base,
        White_Metal,
        White_Glass,
        Grey
        ,
        // Names 200 ArticunoLightingModule uses (colour and material swapped).
        GlassBlack = Black_Glass,
        GlassWhite = White_Glass,
        MetalBlack = Black_Metal,
        MetalWhite = White_Metal
    }
}
