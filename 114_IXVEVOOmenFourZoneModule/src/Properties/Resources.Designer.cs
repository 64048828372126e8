namespace IXVEVO.Omen.FourZoneModule.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.FourZoneModule.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string Text_Advanced {
            get {
                return ResourceManager.GetString("Text_Advanced", resourceCulture);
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
        
        internal static string Text_Discard {
            get {
                return ResourceManager.GetString("Text_Discard", resourceCulture);
            }
        }
        
        internal static string Text_Hue {
            get {
                return ResourceManager.GetString("Text_Hue", resourceCulture);
            }
        }
        
        internal static string Text_Lighting {
            get {
                return ResourceManager.GetString("Text_Lighting", resourceCulture);
            }
        }
        
        internal static string Text_Mode {
            get {
                return ResourceManager.GetString("Text_Mode", resourceCulture);
            }
        }
        
        internal static string Text_Off {
            get {
                return ResourceManager.GetString("Text_Off", resourceCulture);
            }
        }
        
        internal static string Text_Restore {
            get {
                return ResourceManager.GetString("Text_Restore", resourceCulture);
            }
        }
        
        internal static string Text_SelectZone {
            get {
                return ResourceManager.GetString("Text_SelectZone", resourceCulture);
            }
        }
        
        internal static string Text_Static {
            get {
                return ResourceManager.GetString("Text_Static", resourceCulture);
            }
        }
    }
}
