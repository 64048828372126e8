namespace IXVEVO.Omen.Core.Common.Properties {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.Core.Common.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Text_AppRestartRequired {
            get {
                return ResourceManager.GetString("Text_AppRestartRequired", resourceCulture);
            }
        }

        public static string Text_AppRestartRequiredDescription {
            get {
                return ResourceManager.GetString("Text_AppRestartRequiredDescription", resourceCulture);
            }
        }

        public static string Text_Balanced {
            get {
                return ResourceManager.GetString("Text_Balanced", resourceCulture);
            }
        }

        public static string Text_Chassis {
            get {
                return ResourceManager.GetString("Text_Chassis", resourceCulture);
            }
        }

        public static string Text_Cool {
            get {
                return ResourceManager.GetString("Text_Cool", resourceCulture);
            }
        }

        public static string Text_DefaultMode {
            get {
                return ResourceManager.GetString("Text_DefaultMode", resourceCulture);
            }
        }

        public static string Text_DontShowAgainUpperCase {
            get {
                return ResourceManager.GetString("Text_DontShowAgainUpperCase", resourceCulture);
            }
        }

        public static string Text_DynamicFanCurveToolTip {
            get {
                return ResourceManager.GetString("Text_DynamicFanCurveToolTip", resourceCulture);
            }
        }

        public static string Text_ECO {
            get {
                return ResourceManager.GetString("Text_ECO", resourceCulture);
            }
        }

        public static string Text_Extreme {
            get {
                return ResourceManager.GetString("Text_Extreme", resourceCulture);
            }
        }

        public static string Text_MSR_Driver_Check {
            get {
                return ResourceManager.GetString("Text_MSR_Driver_Check", resourceCulture);
            }
        }

        public static string Text_MSR_OC_Check {
            get {
                return ResourceManager.GetString("Text_MSR_OC_Check", resourceCulture);
            }
        }

        public static string Text_MinimumBatteryTooltip {
            get {
                return ResourceManager.GetString("Text_MinimumBatteryTooltip", resourceCulture);
            }
        }

        public static string Text_NotebookLimitDueToBatteryDrain {
            get {
                return ResourceManager.GetString("Text_NotebookLimitDueToBatteryDrain", resourceCulture);
            }
        }

        public static string Text_NotebookLimitDueToOverheat {
            get {
                return ResourceManager.GetString("Text_NotebookLimitDueToOverheat", resourceCulture);
            }
        }

        public static string Text_NotebookReferenceTempTooltip {
            get {
                return ResourceManager.GetString("Text_NotebookReferenceTempTooltip", resourceCulture);
            }
        }

        public static string Text_NvidiaDynamicBoost {
            get {
                return ResourceManager.GetString("Text_NvidiaDynamicBoost", resourceCulture);
            }
        }

        public static string Text_NvidiaDynamicBoostTooltip {
            get {
                return ResourceManager.GetString("Text_NvidiaDynamicBoostTooltip", resourceCulture);
            }
        }

        public static string Text_Off_LowerCase {
            get {
                return ResourceManager.GetString("Text_Off_LowerCase", resourceCulture);
            }
        }

        public static string Text_On_LowerCase {
            get {
                return ResourceManager.GetString("Text_On_LowerCase", resourceCulture);
            }
        }

        public static string Text_Percent_Sign {
            get {
                return ResourceManager.GetString("Text_Percent_Sign", resourceCulture);
            }
        }

        public static string Text_Performance {
            get {
                return ResourceManager.GetString("Text_Performance", resourceCulture);
            }
        }

        public static string Text_PerformanceModeToolTip {
            get {
                return ResourceManager.GetString("Text_PerformanceModeToolTip", resourceCulture);
            }
        }

        public static string Text_Performance_Control {
            get {
                return ResourceManager.GetString("Text_Performance_Control", resourceCulture);
            }
        }

        public static string Text_PowerControl_Settings_Downloaded {
            get {
                return ResourceManager.GetString("Text_PowerControl_Settings_Downloaded", resourceCulture);
            }
        }

        public static string Text_Quiet {
            get {
                return ResourceManager.GetString("Text_Quiet", resourceCulture);
            }
        }

        public static string Text_RestartApp {
            get {
                return ResourceManager.GetString("Text_RestartApp", resourceCulture);
            }
        }

        public static string Text_SystemFanSpeedToolTip {
            get {
                return ResourceManager.GetString("Text_SystemFanSpeedToolTip", resourceCulture);
            }
        }

        public static string Text_SystemFanSpeedToolTip_sw_fan_control {
            get {
                return ResourceManager.GetString("Text_SystemFanSpeedToolTip_sw_fan_control", resourceCulture);
            }
        }

        public static string Text_SystemOverheating {
            get {
                return ResourceManager.GetString("Text_SystemOverheating", resourceCulture);
            }
        }

        public static string Text_SystemOverheatingCta {
            get {
                return ResourceManager.GetString("Text_SystemOverheatingCta", resourceCulture);
            }
        }

        public static string Text_SystemOverheatingDescription {
            get {
                return ResourceManager.GetString("Text_SystemOverheatingDescription", resourceCulture);
            }
        }

        public static string Text_Temperature_Unit {
            get {
                return ResourceManager.GetString("Text_Temperature_Unit", resourceCulture);
            }
        }

        public static string Text_Temperature_Unit_F {
            get {
                return ResourceManager.GetString("Text_Temperature_Unit_F", resourceCulture);
            }
        }

        public static string Text_ThermalControlToolTip {
            get {
                return ResourceManager.GetString("Text_ThermalControlToolTip", resourceCulture);
            }
        }

        public static string Text_TppTitle {
            get {
                return ResourceManager.GetString("Text_TppTitle", resourceCulture);
            }
        }

        public static string Text_TppTooltip {
            get {
                return ResourceManager.GetString("Text_TppTooltip", resourceCulture);
            }
        }

        public static string Text_Unleashed {
            get {
                return ResourceManager.GetString("Text_Unleashed", resourceCulture);
            }
        }

        public static string Text_Warning_Capital {
            get {
                return ResourceManager.GetString("Text_Warning_Capital", resourceCulture);
            }
        }
    }
}
