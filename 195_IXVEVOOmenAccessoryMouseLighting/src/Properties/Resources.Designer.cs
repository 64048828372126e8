namespace IXVEVO.Omen.AccessoryMouseLightingModule.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string Text_1 {
            get {
                return ResourceManager.GetString("Text_1", resourceCulture);
            }
        }
        
        internal static string Text_2 {
            get {
                return ResourceManager.GetString("Text_2", resourceCulture);
            }
        }
        
        internal static string Text_3 {
            get {
                return ResourceManager.GetString("Text_3", resourceCulture);
            }
        }
        
        internal static string Text_4 {
            get {
                return ResourceManager.GetString("Text_4", resourceCulture);
            }
        }
        
        internal static string Text_Advanced {
            get {
                return ResourceManager.GetString("Text_Advanced", resourceCulture);
            }
        }
        
        internal static string Text_Animation {
            get {
                return ResourceManager.GetString("Text_Animation", resourceCulture);
            }
        }
        
        internal static string Text_Apply {
            get {
                return ResourceManager.GetString("Text_Apply", resourceCulture);
            }
        }
        
        internal static string Text_Basic {
            get {
                return ResourceManager.GetString("Text_Basic", resourceCulture);
            }
        }
        
        internal static string Text_Blinking {
            get {
                return ResourceManager.GetString("Text_Blinking", resourceCulture);
            }
        }
        
        internal static string Text_Breathing {
            get {
                return ResourceManager.GetString("Text_Breathing", resourceCulture);
            }
        }
        
        internal static string Text_Brightness {
            get {
                return ResourceManager.GetString("Text_Brightness", resourceCulture);
            }
        }
        
        internal static string Text_Color {
            get {
                return ResourceManager.GetString("Text_Color", resourceCulture);
            }
        }
        
        internal static string Text_ColorCycle {
            get {
                return ResourceManager.GetString("Text_ColorCycle", resourceCulture);
            }
        }
        
        internal static string Text_Custom {
            get {
                return ResourceManager.GetString("Text_Custom", resourceCulture);
            }
        }
        
        internal static string Text_Discard {
            get {
                return ResourceManager.GetString("Text_Discard", resourceCulture);
            }
        }
        
        internal static string Text_DPI {
            get {
                return ResourceManager.GetString("Text_DPI", resourceCulture);
            }
        }
        
        internal static string Text_DPIDes {
            get {
                return ResourceManager.GetString("Text_DPIDes", resourceCulture);
            }
        }
        
        internal static string Text_Fast {
            get {
                return ResourceManager.GetString("Text_Fast", resourceCulture);
            }
        }
        
        internal static string Text_Galaxy {
            get {
                return ResourceManager.GetString("Text_Galaxy", resourceCulture);
            }
        }
        
        internal static string Text_Hue {
            get {
                return ResourceManager.GetString("Text_Hue", resourceCulture);
            }
        }
        
        internal static string Text_Jungle {
            get {
                return ResourceManager.GetString("Text_Jungle", resourceCulture);
            }
        }
        
        internal static string Text_Medium {
            get {
                return ResourceManager.GetString("Text_Medium", resourceCulture);
            }
        }
        
        internal static string Text_Ocean {
            get {
                return ResourceManager.GetString("Text_Ocean", resourceCulture);
            }
        }
        
        internal static string Text_Off {
            get {
                return ResourceManager.GetString("Text_Off", resourceCulture);
            }
        }
        
        internal static string Text_Select {
            get {
                return ResourceManager.GetString("Text_Select", resourceCulture);
            }
        }
        
        internal static string Text_Slow {
            get {
                return ResourceManager.GetString("Text_Slow", resourceCulture);
            }
        }
        
        internal static string Text_Small {
            get {
                return ResourceManager.GetString("Text_Small", resourceCulture);
            }
        }
        
        internal static string Text_Speed {
            get {
                return ResourceManager.GetString("Text_Speed", resourceCulture);
            }
        }
        
        internal static string Text_Static {
            get {
                return ResourceManager.GetString("Text_Static", resourceCulture);
            }
        }
        
        internal static string Text_Template {
            get {
                return ResourceManager.GetString("Text_Template", resourceCulture);
            }
        }
        
        internal static string Text_Theme {
            get {
                return ResourceManager.GetString("Text_Theme", resourceCulture);
            }
        }
        
        internal static string Text_Title {
            get {
                return ResourceManager.GetString("Text_Title", resourceCulture);
            }
        }
        
        internal static string Text_Volcano {
            get {
                return ResourceManager.GetString("Text_Volcano", resourceCulture);
            }
        }
    }
}
