namespace IXVEVO.Omen.Lumiere2LightingModule.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.Lumiere2LightingModule.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Text_1 {
            get {
                return ResourceManager.GetString("Text_1", resourceCulture);
            }
        }
        
        public static string Text_2 {
            get {
                return ResourceManager.GetString("Text_2", resourceCulture);
            }
        }
        
        public static string Text_3 {
            get {
                return ResourceManager.GetString("Text_3", resourceCulture);
            }
        }
        
        public static string Text_4 {
            get {
                return ResourceManager.GetString("Text_4", resourceCulture);
            }
        }
        
        public static string Text_Advanced {
            get {
                return ResourceManager.GetString("Text_Advanced", resourceCulture);
            }
        }
        
        public static string Text_Animation {
            get {
                return ResourceManager.GetString("Text_Animation", resourceCulture);
            }
        }
        
        public static string Text_Apply {
            get {
                return ResourceManager.GetString("Text_Apply", resourceCulture);
            }
        }
        
        public static string Text_Basic {
            get {
                return ResourceManager.GetString("Text_Basic", resourceCulture);
            }
        }
        
        public static string Text_Blinking {
            get {
                return ResourceManager.GetString("Text_Blinking", resourceCulture);
            }
        }
        
        public static string Text_Breathing {
            get {
                return ResourceManager.GetString("Text_Breathing", resourceCulture);
            }
        }
        
        public static string Text_Brightness {
            get {
                return ResourceManager.GetString("Text_Brightness", resourceCulture);
            }
        }
        
        public static string Text_Color {
            get {
                return ResourceManager.GetString("Text_Color", resourceCulture);
            }
        }
        
        public static string Text_ColorCycle {
            get {
                return ResourceManager.GetString("Text_ColorCycle", resourceCulture);
            }
        }
        
        public static string Text_Custom {
            get {
                return ResourceManager.GetString("Text_Custom", resourceCulture);
            }
        }
        
        public static string Text_Discard {
            get {
                return ResourceManager.GetString("Text_Discard", resourceCulture);
            }
        }
        
        public static string Text_DPI {
            get {
                return ResourceManager.GetString("Text_DPI", resourceCulture);
            }
        }
        
        public static string Text_DPIDes {
            get {
                return ResourceManager.GetString("Text_DPIDes", resourceCulture);
            }
        }
        
        public static string Text_Fast {
            get {
                return ResourceManager.GetString("Text_Fast", resourceCulture);
            }
        }
        
        public static string Text_Galaxy {
            get {
                return ResourceManager.GetString("Text_Galaxy", resourceCulture);
            }
        }
        
        public static string Text_Hue {
            get {
                return ResourceManager.GetString("Text_Hue", resourceCulture);
            }
        }
        
        public static string Text_Jungle {
            get {
                return ResourceManager.GetString("Text_Jungle", resourceCulture);
            }
        }
        
        public static string Text_Medium {
            get {
                return ResourceManager.GetString("Text_Medium", resourceCulture);
            }
        }
        
        public static string Text_Mode {
            get {
                return ResourceManager.GetString("Text_Mode", resourceCulture);
            }
        }
        
        public static string Text_Ocean {
            get {
                return ResourceManager.GetString("Text_Ocean", resourceCulture);
            }
        }
        
        public static string Text_Off {
            get {
                return ResourceManager.GetString("Text_Off", resourceCulture);
            }
        }
        
        public static string Text_RestoreDefaults {
            get {
                return ResourceManager.GetString("Text_RestoreDefaults", resourceCulture);
            }
        }
        
        public static string Text_Slow {
            get {
                return ResourceManager.GetString("Text_Slow", resourceCulture);
            }
        }
        
        public static string Text_Speed {
            get {
                return ResourceManager.GetString("Text_Speed", resourceCulture);
            }
        }
        
        public static string Text_Static {
            get {
                return ResourceManager.GetString("Text_Static", resourceCulture);
            }
        }
        
        public static string Text_Template {
            get {
                return ResourceManager.GetString("Text_Template", resourceCulture);
            }
        }
        
        public static string Text_Theme {
            get {
                return ResourceManager.GetString("Text_Theme", resourceCulture);
            }
        }
        
        public static string Text_Title {
            get {
                return ResourceManager.GetString("Text_Title", resourceCulture);
            }
        }
        
        public static string Text_TurnOffLedLightingDesc {
            get {
                return ResourceManager.GetString("Text_TurnOffLedLightingDesc", resourceCulture);
            }
        }
        
        public static string Text_Volcano {
            get {
                return ResourceManager.GetString("Text_Volcano", resourceCulture);
            }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
