namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums
{
    /// <summary>
    /// Defines all Animation Effect options.
    /// </summary>
    public enum AnimationEffect
    {
        /// <summary>
        /// Breathing is 0. VALVARA comes last, at 7.
        /// </summary>
        Breathing = 0,
        ColorCycle,
        Blinking,
        AudioPulse,
        SystemVitals,
        Wave,
        Spiral,
        VALVARA
    }
}
