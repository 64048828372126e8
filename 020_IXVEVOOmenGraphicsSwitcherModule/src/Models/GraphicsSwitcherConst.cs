/*
 * Constants for the BIOS WMI read and write commands, a restart command with its arguments, and a
 * hardware ID that the control model looks for among video controllers.
 */
namespace IXVEVO.Omen.GraphicsSwitcherModule.Models
{
    public class GraphicsSwitcherConst
    {
        /// <summary>
        /// READ_BIOS_CONFIG = 1 / WRITE_BIOS_CONFIG = 2
        /// </summary>
        public const int WMI_CMD_READ_BIOS_CONFIG = 1;

        public const int WMI_CMD_WRITE_BIOS_CONFIG = 2;

        public const int WMI_CMD_TYPE = 82;

        public const string ShutDownPC = "shutdown";

        /// <summary>
        /// Arguments for shutdown: restart with a zero-second delay.
        /// </summary>
        public const string ShutDownPCParameter = "/r /t 0";

        public const string HWID_NV_RTX2070_SUPER_MAXQ = "VEN_10DE&DEV_1ED1";
    }
}
