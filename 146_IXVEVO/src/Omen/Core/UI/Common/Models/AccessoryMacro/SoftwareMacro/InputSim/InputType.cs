using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro.InputSim
{
    /// <summary>
    /// Type of input event.
    /// </summary>
    internal enum InputType : uint
    {
        /// <summary>
        /// The event is a mouse event. Use the mi structure of the union.
        /// </summary>
        Mouse,

        /// <summary>
        /// The event is a keyboard event. Use the ki structure of the union.
        /// </summary>
        Keyboard,

        /// <summary>
        /// The event is a hardware event. Use the hi structure of the union.
        /// </summary>
        Hardware,
    }
}
