namespace IXVEVO.Omen.Core.Model.Device.Enums
{
    /// <summary>
    /// Nb keyboard lighting type.
    /// Defines how many lighting zones are supported on the keyboard.
    /// </summary>
    public enum NbKeyboardLightingType
    {
        /// <summary>
        /// Because None is -1, a default-initialized value is Normal, not None. Assign None
        /// explicitly for a keyboard without lighting.
        /// </summary>
        None = -1,

        /// <summary>
        /// Keyboard lighting is static.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Keyboard lighting is four zone and contains numpad.
        /// </summary>
        FourZoneWithNumpad = 1,

        /// <summary>
        /// Keyboard lighting is four zone and does not contain numpad.
        /// </summary>
        FourZoneWithoutNumpad = 2,

        /// <summary>
        /// Keyboard lighting is RGB per key.
        /// </summary>
        RgbPerKey = 3,

        /// <summary>
        /// Keyboard lighting is one zone and contains numpad.
        /// </summary>
        OneZoneWithNumpad = 4,

        /// <summary>
        /// Keyboard lighting is one zone and does not contain numpad.
        /// </summary>
        OneZoneWithoutNumpad = 5,

        /// <summary>
        /// Short-alpha 103-key ANSI layout.
        /// </summary>
        AlphaExtShort103ANSI = 6,

        /// <summary>
        /// 106-key ISO layout with numpad.
        /// </summary>
        NumPad106ISO = 7,
    }
}
