namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Enums
{
    /// <summary>
    /// Defines the animation effect of lightbar.
    /// </summary>
    public enum LightBarAnimationEffect
    {
        /// <summary>
        /// These values are the same as the Dojo AnimationEffect values, 4–12.
        /// </summary>
        COLOR_CYCLE = 4,
        STARLIGHT,
        BREATHING,
        WAVE,
        RAINDROP,
        AUDIO_PULSE,
        CONFETTI,
        SUN,
        SWIPE
    }
}
