namespace IXVEVO.Omen.OmenCommandCenterBackground.Properties {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;
    
    
    [CompilerGeneratedAttribute()]
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCodeAttribute()]
    public class Resources {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources() {
        }

        [DebuggerNonUserCodeAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.OmenCommandCenterBackground.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [DebuggerNonUserCodeAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AcceptCallButton {
            get {
                return ResourceManager.GetString("AcceptCallButton", resourceCulture);
            }
        }

        public static string AcceptHostButton {
            get {
                return ResourceManager.GetString("AcceptHostButton", resourceCulture);
            }
        }

        public static string AcceptInstallButton {
            get {
                return ResourceManager.GetString("AcceptInstallButton", resourceCulture);
            }
        }

        public static string AcceptSpectatorButton {
            get {
                return ResourceManager.GetString("AcceptSpectatorButton", resourceCulture);
            }
        }

        public static string CancelButton {
            get {
                return ResourceManager.GetString("CancelButton", resourceCulture);
            }
        }

        public static string CancelInstallationButton {
            get {
                return ResourceManager.GetString("CancelInstallationButton", resourceCulture);
            }
        }

        public static string CancelInstallConfirmation {
            get {
                return ResourceManager.GetString("CancelInstallConfirmation", resourceCulture);
            }
        }

        public static string CloseButton {
            get {
                return ResourceManager.GetString("CloseButton", resourceCulture);
            }
        }

        public static string ContinueInstallationButton {
            get {
                return ResourceManager.GetString("ContinueInstallationButton", resourceCulture);
            }
        }

        public static string DeclineCallButton {
            get {
                return ResourceManager.GetString("DeclineCallButton", resourceCulture);
            }
        }

        public static string DeclineHostPartyButton {
            get {
                return ResourceManager.GetString("DeclineHostPartyButton", resourceCulture);
            }
        }

        public static string DeclineSpectatorPartyButton {
            get {
                return ResourceManager.GetString("DeclineSpectatorPartyButton", resourceCulture);
            }
        }

        public static string IncomingCallPostText {
            get {
                return ResourceManager.GetString("IncomingCallPostText", resourceCulture);
            }
        }

        public static string InstallConfirmation {
            get {
                return ResourceManager.GetString("InstallConfirmation", resourceCulture);
            }
        }

        public static string InstallError {
            get {
                return ResourceManager.GetString("InstallError", resourceCulture);
            }
        }

        public static string InstallFromMicrosoftStoreButton {
            get {
                return ResourceManager.GetString("InstallFromMicrosoftStoreButton", resourceCulture);
            }
        }

        public static string NoButton {
            get {
                return ResourceManager.GetString("NoButton", resourceCulture);
            }
        }

        public static System.IO.UnmanagedMemoryStream Notification_Plug_01 {
            get {
                return ResourceManager.GetStream("Notification_Plug_01", resourceCulture);
            }
        }

        public static string OasisInstallProgress {
            get {
                return ResourceManager.GetString("OasisInstallProgress", resourceCulture);
            }
        }

        public static System.Drawing.Icon Omen {
            get {
                object obj = ResourceManager.GetObject("Omen", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string SubCancelInstallConfirmation {
            get {
                return ResourceManager.GetString("SubCancelInstallConfirmation", resourceCulture);
            }
        }

        public static string YesButton {
            get {
                return ResourceManager.GetString("YesButton", resourceCulture);
            }
        }
    }
}
