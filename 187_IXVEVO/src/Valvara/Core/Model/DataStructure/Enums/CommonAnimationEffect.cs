namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    /// <summary>
    /// Defines all Common Animation Effect options.
    /// </summary>
    public enum CommonAnimationEffect
    {
        /// <summary>
        /// None is -1, so Breathing is 0 and a default value selects Breathing.
        /// </summary>
        None = -1,
        Breathing,     // rainbow breathing
        RightWave,     // rainbow right wave
        LeftWave,      // rainbow left wave
        Ripple,        // rainbow ripple,
        Contour = 4,
        Raindrops = 5,
        Ripples = 6,
        Wave = 7,
        // Names the V3 keyboard lighting screens (152) use: Spectrum, and the Fn shortcut targets
        // Static, Off and LightingPreview.
        Spectrum = 8,
        Static = 9,
        Off = 10,
        LightingPreview = 11,
    };
}
