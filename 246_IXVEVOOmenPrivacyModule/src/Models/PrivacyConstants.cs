/*
 * Integer constants naming a command and a type for reading BIOS configuration over WMI.
 */
namespace IXVEVO.Omen.PrivacyModule.Models
{
    public class PrivacyConstants
    {
        public const int WMI_CMD_READ_BIOS_CONFIG = 1;

        public const int WMI_CMD_TYPE_BornOnDate = 16;
    }
}
