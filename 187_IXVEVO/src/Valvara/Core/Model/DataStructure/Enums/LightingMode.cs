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
        Off,
        // Effect is the name newer lighting code (102, 096, 125, 200) uses for Animation.
        Effect = Animation,
        // Light-bar command modes of 102 DojoLightingBg (plain effect vs GG effect).
        Normal = 3,
        GGMode = 4
    };
}
