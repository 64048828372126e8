/*
 * Holds one Windows Lighting device's type with its Pid and Vid, all set once in the constructor
 * because the setters are private.
 */
using IXVEVO.Omen.Core.Common.WindowsLighting.Enums;

namespace IXVEVO.Omen.Core.Common.WindowsLighting
{
    /// <summary>
    /// Represents information about the attached Windows Lighting devices (Wave1).
    /// </summary>
    public class WindowsLightingDeviceInfo
    {
        public WindowsLightingDeviceType Type { get; private set; }
        public int Pid { get; private set; }
        public int Vid { get; private set; }

        /// <summary>
        /// Stores the values as given, with no range checks.
        /// </summary>
        public WindowsLightingDeviceInfo(WindowsLightingDeviceType type, int pid, int vid)
        {
            Type = type;
            Pid = pid;
            Vid = vid;
        }
    }
}
