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
    };
}
