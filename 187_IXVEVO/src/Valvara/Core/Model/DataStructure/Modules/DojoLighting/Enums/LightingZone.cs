namespace IXVEVO.Valvara.Core.Model.DataStructure.Modules.DojoLighting.Enums
{
    /// <summary>
    /// Defines the lighting zone of lightbar as light bar.
    /// </summary>
    public enum LightingZone
    {
        /// <summary>
        /// The only member, with value 0.
        /// </summary>
        LIGHT_BAR = 0
    }
}
