/*
 * Collects fixed values for the AMD overclocking screens: image resource paths, slider limits and
 * steps, timing values, the names of the Windows total-processor performance counter, registry
 * value names for settings and profiles, memory-speed labels, and a per-model table of CPU values.
 * Only CPUInfo has logic, building its nested dictionary on first read and returning the same
 * object after that.
 */
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class OCAMDUIConstants
    {
        public const string TurnOnYourOmenImage = "/IXVEVO.Omen.OverclockingAMDModule;component/Assets/tuning-graphic.png";
        public const string TrackYourHistoryImage = "/IXVEVO.Omen.OverclockingAMDModule;component/Assets/benchmark-graphic.png";
        public const string InfoCopyImage = "/IXVEVO.Omen.OverclockingAMDModule;component/Assets/info-copy-4@3x.png";
        public const string OverclockingImage = "/IXVEVO.Omen.OverclockingAMDModule;component/Assets/OVERCLOCKING.png";
        public const string TutorialImage = "/IXVEVO.Omen.OverclockingAMDModule;component/Assets/tutorial-graphic.png";
        public const string CloseButtonImageOnInfoButtonTip = "/IXVEVO.Omen.OverclockingAMDModule;component/Assets/group-3.png";

        // Overclocking
        public const int OverclockingUpdateWaitTime = 1000;

        /// <summary>
        /// The default multiplier range is 120 to 159, with 135 as the starting value. The upper
        /// bound matches the fallback that OCAMDHSAClient returns when the BIOS holds no frequency
        /// limit.
        /// </summary>
        public const double DefaultMinValueForCPUMultipiler = 120;

        public const double DefaultMaxValueForCPUMultipiler = 159;

        public const double DefaultValueForCPUMultipiler = 135;

        public const double DefaultMinValueForVoltage = 0.00625;

        /// <summary>
        /// Matches the fallback maximum voltage in OCAMDHSAClient, used when the BIOS string has no
        /// mV value.
        /// </summary>
        public const double DefaultMaxValueForVoltage = 1.381;

        public const double DefaultValueForVoltage = 1;

        public const string DefaultCPUTemperature = "60.0";
        public const string DefaultCPUUtilization = "20";

        public const double DisplayFontSizeForCPUMultipiler = 48;

        public const double DisplayFontSizeForVoltage = 18;
        public const double TickFrequecyForCpuMultipiler = 1;
        /// <summary>
        /// The voltage slider step equals the default minimum voltage, so the lowest default value
        /// is one step above zero.
        /// </summary>
        public const double TickFrequecyForVoltage = 0.00625;

        /// <summary>
        /// Together with the counter and instance names below, these select the Windows "%
        /// Processor Time" counter for the "_Total" instance, which covers all processors.
        /// </summary>
        public const string PerformanceCounterCategoryName = @"Processor";
        public const string PerformanceCounterCounterName = @"% Processor Time";
        public const string PerformanceCounterInstanceName = @"_Total";

        // For Profile
        public const string RegAMDDef = @"AMDDef";
        public const string RegWelcome = @"WelCome";
        public const string RegTutorial = @"Tutorial";
        public const string RegAMDSet = @"AMDSet";
        public const string RegApplyMask = @"ApplyMask";
        /// <summary>
        /// Six profile value names follow, numbered 1 to 6.
        /// </summary>
        public const string RegProf1 = @"AMDProf1";
        public const string RegProf2 = @"AMDProf2";
        public const string RegProf3 = @"AMDProf3";
        public const string RegProf4 = @"AMDProf4";
        public const string RegProf5 = @"AMDProf5";
        public const string RegProf6 = @"AMDProf6";
        /// <summary>
        /// Integer flags stored under the ApplyMask value: 1 to show, 0 to hide.
        /// </summary>
        public const int MaskShow = 1;
        public const int MaskHide = 0;
        public const int MaximumDataCount = 5;
        // Default Value
        public const int OverclockDelayTime = 500;
        public const string XmpSpeedDefault = "2400";
        public const string XmpSpeedTurbo = "2800";
        public const string XMPSpeedUnit = "MT/s";
        public const string XMPRAMstring = "RAM";
        public const string ImgXMPDef = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/Memory/XMP-Def.png";
        public const string ImgXMPTurbo = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/Memory/XMP-Turbo.png";
        public const string ImgXMPHover = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/Memory/XMP-hover.png";

        // AMD CPU info
        private static Dictionary<AMD_CPU_Type, Dictionary<string, List<string>>> _cpuInfo;
        public static Dictionary<AMD_CPU_Type, Dictionary<string, List<string>>> CPUInfo
        {
            get
            {
                if (_cpuInfo == null)
                {
                    // Built only on the first read. Only Type_5 has entries, so indexing with
                    // another CPU type throws KeyNotFoundException, while TryGetValue returns
                    // false.
                    _cpuInfo = new Dictionary<AMD_CPU_Type, Dictionary<string, List<string>>>
                    {
                        {
                            AMD_CPU_Type.Type_5, new Dictionary<string, List<string>>
                            {
                                {
                                    "5900X", new List<string>
                                    {
                                        "4400","1.40000"
                                    }
                                },
                                {
                                    "5800X", new List<string>
                                    {
                                        "4400", "1.36250"
                                    }
                                },
                            }
                        },
                    };
                }
                return _cpuInfo;
            }
        }
    }
}
