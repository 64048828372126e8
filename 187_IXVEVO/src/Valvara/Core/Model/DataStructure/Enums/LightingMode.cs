namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    /// <summary>
    /// Defines the lighting mode of the backlight.
    /// </summary>
    public enum LightingMode
    {
        /// <summary>
        /// None is -1, so Static is 0 and a default value means Static.
        /// </summary>
        None = -1,
        Static,
        Animation,
        Off
    };
}
