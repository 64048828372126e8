using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro.InputSim
{
    /// <summary>
    /// Structure used to make an instance of input event (mouse, keyboard, hardware).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct INPUT
    {
        /// <summary>
        /// Type of the input event.
        /// </summary>
        public uint Type;

        /// <summary>
        /// Data related to input event.
        /// </summary>
        public MOUSEKEYBDHARDWAREINPUT Data;
    }
}
