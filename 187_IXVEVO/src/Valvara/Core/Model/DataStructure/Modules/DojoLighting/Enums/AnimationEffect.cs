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
        SWIPE,
        // Newer names used by 102 DojoLightingBg. Its helpers note old -> new for four of them:
        // Color Cycle -> Nebulae, Breath -> FuelCell, Water -> Meditation, Audio -> Aurora Random.
        NEBULAE = COLOR_CYCLE,
        FUEL_CELL = BREATHING,
        MEDITATION = RAINDROP,
        AURORA_RANDOM = AUDIO_PULSE,
        // No old counterpart is named for these; they follow on.
        STATIC_COLOR = 13,
        AURORA,
        ALL_SIGHT,
        LIGHTNING,
        RIPPLE_EFFECT,
        Meteor,
        Step,
        Triple,
        Pulse,
        Bounce,
        Zoom,
        Twinkle
    }
}
