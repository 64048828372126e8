namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Enums
{
    /// <summary>
    /// Defines all Animation Effect options.
    /// </summary>
    public enum AnimationEffect
    {
        /// <summary>
        /// Same values 0–4 as the first five Articuno effects.
        /// </summary>
        Breathing = 0,
        ColorCycle,
        Blinking,
        AudioPulse,
        SystemVitals
    }
}
