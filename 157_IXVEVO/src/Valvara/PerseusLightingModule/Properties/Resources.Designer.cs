namespace IXVEVO.Omen.PerseusLightingModule.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.PerseusLightingModule.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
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
        
        internal static string Text_5 {
            get {
                return ResourceManager.GetString("Text_5", resourceCulture);
            }
        }
        
        internal static string Text_Apply {
            get {
                return ResourceManager.GetString("Text_Apply", resourceCulture);
            }
        }
        
        internal static string Text_ApplyAll {
            get {
                return ResourceManager.GetString("Text_ApplyAll", resourceCulture);
            }
        }
        
        internal static string Text_Bright {
            get {
                return ResourceManager.GetString("Text_Bright", resourceCulture);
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
        
        internal static string Text_ColorLoop {
            get {
                return ResourceManager.GetString("Text_ColorLoop", resourceCulture);
            }
        }
        
        internal static string Text_Dim {
            get {
                return ResourceManager.GetString("Text_Dim", resourceCulture);
            }
        }
        
        internal static string Text_Duration {
            get {
                return ResourceManager.GetString("Text_Duration", resourceCulture);
            }
        }
        
        internal static string Text_Lighting {
            get {
                return ResourceManager.GetString("Text_Lighting", resourceCulture);
            }
        }
        
        internal static string Text_Long {
            get {
                return ResourceManager.GetString("Text_Long", resourceCulture);
            }
        }
        
        internal static string Text_Medium {
            get {
                return ResourceManager.GetString("Text_Medium", resourceCulture);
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
        
        internal static string Text_Phase {
            get {
                return ResourceManager.GetString("Text_Phase", resourceCulture);
            }
        }
        
        internal static string Text_SelectZone {
            get {
                return ResourceManager.GetString("Text_SelectZone", resourceCulture);
            }
        }
        
        internal static string Text_Short {
            get {
                return ResourceManager.GetString("Text_Short", resourceCulture);
            }
        }
        
        internal static string Text_StaticColor {
            get {
                return ResourceManager.GetString("Text_StaticColor", resourceCulture);
            }
        }
    }
}
