namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Enums
{
    /// <summary>
    /// Defines the lighting zone of lightbar as light bar.
    /// </summary>
    public enum LightingZone
    {
        /// <summary>
        /// The light bar, with value 0.
        /// </summary>
        LIGHT_BAR = 0,
        /// <summary>
        /// The zone that runs the animation effects.
        /// </summary>
        Animation = 1
    }
}
