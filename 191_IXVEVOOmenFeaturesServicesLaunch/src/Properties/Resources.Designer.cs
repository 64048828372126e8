namespace IXVEVO.Omen.Features.Services.Launch.Validation.Module.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.Features.Services.Launch.Validation.Module.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string Text_Close {
            get {
                return ResourceManager.GetString("Text_Close", resourceCulture);
            }
        }
        
        public static string Text_Here {
            get {
                return ResourceManager.GetString("Text_Here", resourceCulture);
            }
        }
        
        public static string Text_LegacyOnly {
            get {
                return ResourceManager.GetString("Text_LegacyOnly", resourceCulture);
            }
        }
        
        public static string Text_OK {
            get {
                return ResourceManager.GetString("Text_OK", resourceCulture);
            }
        }
        
        public static string Text_OldOmen {
            get {
                return ResourceManager.GetString("Text_OldOmen", resourceCulture);
            }
        }
        
        public static string Text_RebootWarning1 {
            get {
                return ResourceManager.GetString("Text_RebootWarning1", resourceCulture);
            }
        }
        
        public static string Text_RebootWarning2 {
            get {
                return ResourceManager.GetString("Text_RebootWarning2", resourceCulture);
            }
        }
        
        public static string Text_ServiceNotExist {
            get {
                return ResourceManager.GetString("Text_ServiceNotExist", resourceCulture);
            }
        }
        
        public static string Text_ServiceStop {
            get {
                return ResourceManager.GetString("Text_ServiceStop", resourceCulture);
            }
        }
    }
}
