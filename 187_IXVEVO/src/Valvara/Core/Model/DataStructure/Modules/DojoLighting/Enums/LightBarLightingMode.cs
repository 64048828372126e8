namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Enums
{
    /// <summary>
    /// Defines the lighting modes of lightbar.
    /// </summary>
    public enum LightBarLightingMode
    {
        /// <summary>
        /// The effect values 4–12 match the effect enums. STATIC, ANIMATION and OFF continue at
        /// 13–15.
        /// </summary>
        COLOR_CYCLE = 4,
        STARLIGHT,
        BREATHING,
        WAVE,
        RAINDROP,
        AUDIO_PULSE,
        CONFETTI,
        SUN,
        SWIPE,
        STATIC,
        ANIMATION,
        OFF
    }
}
