namespace IXVEVO.Omen.OMENOverclockingModule.Properties {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.OMENOverclockingModule.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Text_CPU {
            get {
                return ResourceManager.GetString("Text_CPU", resourceCulture);
            }
        }

        internal static string Text_Cancel_Benchmark {
            get {
                return ResourceManager.GetString("Text_Cancel_Benchmark", resourceCulture);
            }
        }

        internal static string Text_Core_Voltage_Offset {
            get {
                return ResourceManager.GetString("Text_Core_Voltage_Offset", resourceCulture);
            }
        }

        internal static string Text_LineChartTitle_Power {
            get {
                return ResourceManager.GetString("Text_LineChartTitle_Power", resourceCulture);
            }
        }

        internal static string Text_LineChartTitle_Speed {
            get {
                return ResourceManager.GetString("Text_LineChartTitle_Speed", resourceCulture);
            }
        }

        internal static string Text_LineChartTitle_Temperature {
            get {
                return ResourceManager.GetString("Text_LineChartTitle_Temperature", resourceCulture);
            }
        }

        internal static string Text_LineChartTitle_Voltage {
            get {
                return ResourceManager.GetString("Text_LineChartTitle_Voltage", resourceCulture);
            }
        }

        internal static string Text_MSR_Driver_Check {
            get {
                return ResourceManager.GetString("Text_MSR_Driver_Check", resourceCulture);
            }
        }

        internal static string Text_MSR_OC_Check {
            get {
                return ResourceManager.GetString("Text_MSR_OC_Check", resourceCulture);
            }
        }

        internal static string Text_OC_Warning_Desc {
            get {
                return ResourceManager.GetString("Text_OC_Warning_Desc", resourceCulture);
            }
        }

        internal static string Text_Overclocking {
            get {
                return ResourceManager.GetString("Text_Overclocking", resourceCulture);
            }
        }

        internal static string Text_Processor_Core_Ratio {
            get {
                return ResourceManager.GetString("Text_Processor_Core_Ratio", resourceCulture);
            }
        }

        internal static string Text_Restore_Desc {
            get {
                return ResourceManager.GetString("Text_Restore_Desc", resourceCulture);
            }
        }

        internal static string Text_Run_benchmark {
            get {
                return ResourceManager.GetString("Text_Run_benchmark", resourceCulture);
            }
        }
    }
}
