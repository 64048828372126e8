/*
 * Holds shared constants: UI number formats and units, slider limits, the WMI command code, type
 * codes and buffer sizes used by the control model, and dialog text and icon paths.
 */
namespace IXVEVO.Omen.AMDCurveOptimizerModule.Models
{
    public class CurveOptimizerConstants
    {
        public const char BUTTON_COMMAND_DEVIDER = ',';
        public const string FREQUENCY_UNIT = "MHz";
        public const int FREQUENCY_MULTIPLIER = 1000;
        public const string FORMAT_TEMPLATURE = "0";
        public const string FORMAT_FREQUENCY = "0.00";

        public const int SLIDER_CPU_BOOST_MAX = 200;
        public const int SLIDER_CPU_CORE_MAX = 30;
        public const int SLIDER_MIN = 0;

        public const int AMD_OC_WMI_CMD = 0x20008;
        public const int AMD_OC_WMI_TYPE_GET = 0x36;
        public const int AMD_OC_WMI_TYPE_SET = 0x37;
        /// <summary>
        /// The get request is 4 bytes and the set request 128. The get path asks for the 128-byte
        /// MONITOR output and the set path for the 4-byte GET output.
        /// </summary>
        public const int AMD_OC_WMI_INPUT_SIZE = 0x04;
        public const int AMD_OC_WMI_INPUT_SIZE_SET = 0x80;
        public const int AMD_OC_WMI_OUTPUT_SIZE_GET = 0x04;
        public const int AMD_OC_WMI_OUTPUT_SIZE_MONITOR = 0x80;

        public const string MESSAGEBOX_TITLE = "OGH => Advance PBO";
        public const string MESSAGEBOX_CHECK_LOGS = "\n Please check OGH logs for error message.";

        public const string DIALOG_HEADER_IMG_WARNING = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Warrning.png";
        public const string DIALOG_HEADER_IMG_INFO = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Alert.png";
    }
}
