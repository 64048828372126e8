/*
 * Holds compile-time constants for the Intel overclocking screens: resource image paths, registry
 * path and value names, display units, slider steps, voltage-offset bounds, WMI property names and
 * command numbers, and analytics screen names and labels. The class has no behaviour.
 * MathCultureInfo is its only non-const field and is created once, on first use of the class.
 */
using System.Globalization;

namespace IXVEVO.Omen.OverclockingModule.Models
{
    public class OverclockingIntelConsts
    {
        #region Image

        // Images
        public const string ImgBenchMark = "/IXVEVO.Omen.OverclockingModule;component/Assets/benchmark-graphic.png";
        public const string ImgTunning = "/IXVEVO.Omen.OverclockingModule;component/Assets/tuning-graphic.png";
        public const string ImgTutorial = "/IXVEVO.Omen.OverclockingModule;component/Assets/tutorial-graphic.png";

        // XMP Resources/Strings
        public const string ImgXMPDef = "/IXVEVO.Omen.OverclockingModule;component/Assets/XMP-Def.png";
        public const string ImgXMPTurbo = "/IXVEVO.Omen.OverclockingModule;component/Assets/XMP-Turbo.png";
        public const string ImgXMPHover = "/IXVEVO.Omen.OverclockingModule;component/Assets/XMP-hover.png";
        public const string ImgTipClose = "/IXVEVO.Omen.OverclockingModule;component/Assets/group-3.png";
        /// <summary>
        /// Memory speeds are display strings shown with XMPSpeedUnit, so they must be parsed before
        /// any numeric use.
        /// </summary>
        public const string XmpSpeedDefault = "2400";
        public const string XmpSpeedTurbo = "2800";
        public const string OCCoreUnit = "x";
        public const string OCVoltageUnit = "v";
        public const string XMPSpeedUnit = "MT/s";
        /// <summary>
        /// This is a verbatim string, so each backslash is a literal separator between registry key
        /// names.
        /// </summary>
        public const string OCRegPath = @"SOFTWARE\IXVEVO\OMEN Ally\Over Clock";
        public const string KeyOCWelcome = "Welcome";
        public const string KeyOCTutorial = "Tutorial";
        public const string KeyOCResult = "Result";
        /// <summary>
        /// This composite format has no separators, so its three arguments are joined end to end:
        /// "A", "B" and "_Score" give "AB_Score".
        /// </summary>
        public const string RegBenchmarkString = "{0}{1}{2}";
        public const string KeyOCScore = "_Score";
        public const string KeyOCTimeStemp = "_TimeStamp";
        #endregion
        public const string KeyOCWarning = "OCWarning";

        public const int LineChartMaxItems = 5;
        /// <summary>
        /// The chart axis bounds of 500 and 1500 are held as text, so they need parsing before use.
        /// </summary>
        public const string LineChartMaxValue = "1500";
        public const string LineChartMinValue = "500";
        public const string DefaultEmptyString = "";
        public const int ActiveCoreGroupCount = 8;
        public const int BenchmarkEndPercent = 100;
        public const double CoreRadioTick = 1;
        /// <summary>
        /// The voltage slider moves in steps of 0.005. DefaultVoltageFormat keeps three decimals so
        /// every step shows, and 1.205 stays 1.205 rather than rounding to 1.21.
        /// </summary>
        public const double CoreVoltageTick = 0.005;
        public const string DefaultVoltageFormat = "0.000";
        public const string InfoButtonString = "i";
        public const string XMPRAMstring = "RAM";
        public const string TutorialPageString = "TutorialPage";
        /// <summary>
        /// These are the names of the return code and return data properties in a WMI result.
        /// </summary>
        public const string WMIReturnCodeName = "returnCode";
        public const string WMIReturnDataName = "returnData";
        public const int WMIXMPCmd = 131080;
        public const int WMIXMPCmdType = 24;
        public const int WMIXMPCmdTypeSet = 25;
        public const int WMIXMPDataSize = 128;
        /// <summary>
        /// Scales a decimal offset to an integer: 0.995 × 1000 = 995 and -0.995 × 1000 = -995, so
        /// the bounds below become ±995, and one CoreVoltageTick becomes 5.
        /// </summary>
        public const uint CoreVoltageOffsetMultiplier = 1000;
        public const decimal CoreVoltageOffsetMax = 0.995m;
        public const decimal CoreVoltageOffsetMin = -0.995m;

        /// <summary>
        /// The en-US culture uses a period as its decimal separator, so numbers formatted or parsed
        /// with it give the same text whatever the user's regional settings are.
        /// </summary>
        public static System.Globalization.CultureInfo MathCultureInfo = new CultureInfo("en-US");


        #region HPA Consts
        // HPA consts
        public const string HPAModuleName = "Overclocking_Intel";
        public const string ScreenWelcome = "/overclocking_welcome";
        public const string ScreenTutorial = "/overclocking_tutorial";
        public const string ScreenCPU = "/overclocking_CPU";
        public const string OC_BIOS_SCREENCPU = "/overclocking_CPU_BIOS";
        public const string ScreenMemory = "/overclocking_memory";
        public const string ScreenLearnMore = "/turbo_mode_learn_more";
        public const string HPAInstructionStartTutorial = "Start tutorial";
        public const string HPAInstructionRunBenchmark = "Run Benchmark";
        public const string HPAInstructionRunOtherBenchmark = "Run another Benchmark";
        public const string HPAInstructionTuneOMEN = "Tune your OMEN";
        public const string HPAInstructionIncrease1x = "Increase the Processor Core Ratio by 1x";
        public const string HPAInstructionBenchmarkyourOMEN = "Benchmark your OMEN";
        public const string HPAInstructionGreatJob = "Great Job";
        public const string HPALabelCoreRatio = "Processor Core Ratio";
        public const string HPALabelCatchRatio = "Processor Cache Ratio";
        public const string HPALabelCoreVoltage = "Core Voltage";
        public const string HPALabelActiveCore = "Active Core";
        public const string HPALabelPowerMask = "Plug in your power cord to enable overclocking";

        /// <summary>
        /// Each custom-dimension constant equals the number in its name.
        /// </summary>
        public const int HPACustomDimension5 = 5;
        public const int HPACustomDimension6 = 6;
        public const int HPACustomDimension19 = 19;
        public const int HPACustomDimension28 = 28;
        public const int HPACustomDimension39 = 39;
        public const int HPACustomDimension69 = 69;
        #endregion

        #region SMI Related

        public const string STRING_INTEL_XTU = "Intel XTU";

        #endregion
        public const string OverclockingErrorHeader = "";
    }
}
