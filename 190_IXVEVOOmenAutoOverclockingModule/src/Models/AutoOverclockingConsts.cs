/*
 * Module-wide constants shared by the overclocking UI. They cover number culture, slider steps and
 * voltage limits, registry paths and key names, WMI field names and command values, navigation
 * region names, image resource paths and helper executable names.
 */
using System.Globalization;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public class AutoOverclockingConsts
    {
        /// <summary>
        /// A fixed en-US culture, so values such as 0.995 format and parse with a dot whatever the
        /// user's locale. It is a static field, not a const, so it can be reassigned.
        /// </summary>
        public static System.Globalization.CultureInfo MathCultureInfo = new CultureInfo("en-US");
        public const int ActiveCoreGroupCount = 8;

        public const string XmpSpeedDefault = "2400";
        public const string XmpSpeedTurbo = "2800";

        public const string OCCoreUnit = "x";
        public const string OCVoltageUnit = "v";
        public const string XMPSpeedUnit = "MT/s";

        /// <summary>
        /// Registry subkey paths, with each backslash escaped.
        /// </summary>
        public const string OCRegPath = "SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock";
        public const string RegUnderVoltingPath = "SOFTWARE\\IXVEVO\\OMEN Ally\\UnderVolting";

        public const string KeyOCWelcome = "Welcome";
        public const string KeyOCTutorial = "Tutorial";
        public const string KeyOCResult = "Result";

        /// <summary>
        /// Joins three arguments with no separator: "A", "B", "_Score" gives "AB_Score".
        /// </summary>
        public const string RegBenchmarkString = "{0}{1}{2}";
        public const string KeyOCScore = "_Score";
        public const string KeyOCTimeStemp = "_TimeStamp";
        public const string KeyOCWarning = "OCWarning";

        /// <summary>
        /// At most 5 chart items; the axis bounds are kept as strings, "500" to "1500".
        /// </summary>
        public const int LineChartMaxItems = 5;
        public const string LineChartMaxValue = "1500";
        public const string LineChartMinValue = "500";
        public const string DefaultEmptyString = "";
        public const int BenchmarkEndPercent = 100;

        /// <summary>
        /// Slider step sizes: ratios move in whole units, voltage in 0.005 steps.
        /// </summary>
        public const double CoreRatioTick = 1.0;
        public const double CoreVoltageTick = 0.005;

        /// <summary>
        /// Three decimals match the 0.005 voltage step, so -0.995 prints as "-0.995". From one
        /// limit to the other the range spans 398 steps.
        /// </summary>
        public const string DefaultVoltageFormat = "0.000";
        public const double DefaultVoltageMaxValue = 0.995;
        public const double DefaultVoltageMinValue = -0.995;

        public const string InfoButtonString = "i";
        public const string XMPRAMstring = "RAM";
        public const string TutorialPageString = "TutorialPage";
        /// <summary>
        /// Names of the return code and data fields read from a WMI result, followed by the
        /// command, type and data size values used for the XMP call.
        /// </summary>
        public const string WMIReturnCodeName = "returnCode";
        public const string WMIReturnDataName = "returnData";
        public const int WMIXMPCmd = 0x00020008;
        public const int WMIXMPCmdType = 0x18;
        public const int WMIXMPDataSize = 128;
        public const string CallbackParameter = "CallbackParameter";

        public const string NavString_CPUCustom = "CPUCustomControl";
        public const string NavString_CPUInfo = "CPUInfoControl";

        /// <summary>
        /// Hold the same text as NavString_CPUCustom and NavString_CPUInfo. They are separate
        /// constants, so changing one leaves the other unchanged.
        /// </summary>
        public const string AutoOverclockingCPUCustomControl = "CPUCustomControl";
        public const string AutoOverclockingCPUInfoControl = "CPUInfoControl";
        public const string AutoOverclockingCpuControl = "AutoOverclockingCpuControl";
        public const string AutoOverclockingPresetControl = "AutoOverclockingPresetControl";

        public const string KeyAutoOverclockingTutorialVisited = "TutorialVisited";
        public const string AutoOverclockingRunBenchmarkFirst = "AutoOverclockingRunBenchmarkFirst";
        public const string AutoOverclockingMemoryControl = "AutoOverclockingMemoryControl";
        public const string AutoOverclockingPowerCoreAwarenessControl = "AutoOverclockingPowerCoreAwarenessControl";

        public const string AutoUnderVoltageMainControl = "AutoUnderVoltageMainControl";
        public const string AutoUnderVoltageMainBIOSControl = "AutoUnderVoltageMainBIOSControl";

        public const string UnderVoltingTestmask = "UnderVoltageTestMask";
        public const string UnderVoltingTestmaskBIOS = "UnderVoltageTestMaskBIOS";

        /// <summary>
        /// Pack-relative resource paths in the "/Assembly;component/path" form, resolved against
        /// this module's assembly.
        /// </summary>
        public const string ImgXMPDef = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/XMP-Def.png";
        public const string ImgXMPTurbo = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/XMP-Turbo.png";
        public const string ImgXMPHover = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/XMP-hover.png";
        public const string ImgIntelSGX = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/icon_intel sgx@3x.png";
        public const string ImgUndervoltingClose = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/icon_close_dark@3x.png";
        public const string ImgHappyFace = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/icon_happy face@3x.png";

        public const string UnderVoltagelogPrefix = "";
        /// <summary>
        /// Two placeholders are filled in order by string.Format.
        /// </summary>
        public const string AutoOverclockingErrorHeader = "Auto Overclocking Module {0} {1}";
        public const string BUTTON_COMMAND_BENCHMARK = "Benchmark";
        public const string BUTTON_COMMAND_FREQUENCY = "Frequency";
        /// <summary>
        /// A folder name and the name of the helper executable.
        /// </summary>
        public const string AUTOOC_BUILD_FOLDER = "Auto-OC";
        public const string AUTOOC_HELPER_NAME = "OmenAutoOcHelper.exe";
    }
}
