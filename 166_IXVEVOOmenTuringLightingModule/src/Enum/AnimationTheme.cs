namespace IXVEVO.Omen.TuringLightingModule.Enum
{
    /// <summary>
    /// Specify the theme of the <see cref="AnimationType.ColorCycle"/> mode.
    /// </summary>
    public enum AnimationTheme
    {
        /// <summary>
        /// Represents the Galaxy gradation.
        /// </summary>
        Galaxy = 0,
        /// <summary>
        /// Represents the volcano gradation.
        /// </summary>
        Volcano,
        /// <summary>
        /// Represents the jungle gradation.
        /// </summary>
        Jungle,
        /// <summary>
        /// Represents the ocean gradation.
        /// </summary>
        Ocean,
        /// <summary>
        /// Represents the unicorn gradation.
        /// </summary>
        Unicorn,
        /// <summary>
        /// Represente the custom multicolors.
        /// </summary>
        Custom,
        /// <summary>
        /// Represents the arcane gradation.
        /// </summary>
        Arcane
    }
}
