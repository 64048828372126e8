namespace IXVEVO.Omen.Background.HpseuDetectionBg.Properties {
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("IXVEVO.Omen.Background.HpseuDetectionBg.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Text_Toast_Install {
            get {
                return ResourceManager.GetString("Text_Toast_Install", resourceCulture);
            }
        }

        internal static string Text_Toast_MaybeLater {
            get {
                return ResourceManager.GetString("Text_Toast_MaybeLater", resourceCulture);
            }
        }

        internal static string Text_Toast_OmenCommandCenter {
            get {
                return ResourceManager.GetString("Text_Toast_OmenCommandCenter", resourceCulture);
            }
        }

        internal static string Text_Toast_RecommandIfHpseuNoInstalled {
            get {
                return ResourceManager.GetString("Text_Toast_RecommandIfHpseuNoInstalled", resourceCulture);
            }
        }
    }
}
