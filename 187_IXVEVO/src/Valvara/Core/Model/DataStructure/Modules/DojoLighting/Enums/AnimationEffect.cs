namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Enums
{
    /// <summary>
    /// Defines all Animation Effect options.
    /// </summary>
    public enum AnimationEffect
    {
        /// <summary>
        /// Values start at 4, so COLOR_CYCLE is 4 and SWIPE is 12.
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
