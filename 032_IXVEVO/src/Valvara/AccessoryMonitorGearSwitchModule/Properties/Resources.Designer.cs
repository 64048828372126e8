namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Properties.Resources", typeof(Resources).Assembly);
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

        public static string Text_Alt {
            get {
                return ResourceManager.GetString("Text_Alt", resourceCulture);
            }
        }

        public static string Text_AutomaticSwitchingOnMouseMovement {
            get {
                return ResourceManager.GetString("Text_AutomaticSwitchingOnMouseMovement", resourceCulture);
            }
        }
        
        public static string Text_Ctrl {
            get {
                return ResourceManager.GetString("Text_Ctrl", resourceCulture);
            }
        }
        
        public static string Text_DisplayAudio {
            get {
                return ResourceManager.GetString("Text_DisplayAudio", resourceCulture);
            }
        }
        
        public static string Text_DisplayLighting {
            get {
                return ResourceManager.GetString("Text_DisplayLighting", resourceCulture);
            }
        }
        
        public static string Text_FileTransfer {
            get {
                return ResourceManager.GetString("Text_FileTransfer", resourceCulture);
            }
        }
        
        public static string Text_FileTransferTooltip {
            get {
                return ResourceManager.GetString("Text_FileTransferTooltip", resourceCulture);
            }
        }
        
        public static string Text_Finish {
            get {
                return ResourceManager.GetString("Text_Finish", resourceCulture);
            }
        }
        
        public static string Text_FullScreen {
            get {
                return ResourceManager.GetString("Text_FullScreen", resourceCulture);
            }
        }
        
        public static string Text_GearSwitch {
            get {
                return ResourceManager.GetString("Text_GearSwitch", resourceCulture);
            }
        }
        
        public static string Text_GearSwitchDeviceSetup {
            get {
                return ResourceManager.GetString("Text_GearSwitchDeviceSetup", resourceCulture);
            }
        }
        
        public static string Text_GearSwitchDisconnected {
            get {
                return ResourceManager.GetString("Text_GearSwitchDisconnected", resourceCulture);
            }
        }
        
        public static string Text_GearSwitchOff {
            get {
                return ResourceManager.GetString("Text_GearSwitchOff", resourceCulture);
            }
        }
        
        public static string Text_GlobalSwitch {
            get {
                return ResourceManager.GetString("Text_GlobalSwitch", resourceCulture);
            }
        }
        
        public static string Text_HotKey {
            get {
                return ResourceManager.GetString("Text_HotKey", resourceCulture);
            }
        }
        
        public static string Text_KeyboardBoundWithMouse {
            get {
                return ResourceManager.GetString("Text_KeyboardBoundWithMouse", resourceCulture);
            }
        }
        
        public static string Text_LetsGo {
            get {
                return ResourceManager.GetString("Text_LetsGo", resourceCulture);
            }
        }
        
        public static string Text_MiniTutorialContent1 {
            get {
                return ResourceManager.GetString("Text_MiniTutorialContent1", resourceCulture);
            }
        }
        
        public static string Text_MiniTutorialContent2 {
            get {
                return ResourceManager.GetString("Text_MiniTutorialContent2", resourceCulture);
            }
        }
        
        public static string Text_MiniTutorialTitle {
            get {
                return ResourceManager.GetString("Text_MiniTutorialTitle", resourceCulture);
            }
        }
        
        public static string Text_MouseDeviceWarningTooltip {
            get {
                return ResourceManager.GetString("Text_MouseDeviceWarningTooltip", resourceCulture);
            }
        }
        
        public static string Text_MouseMovementTooltip {
            get {
                return ResourceManager.GetString("Text_MouseMovementTooltip", resourceCulture);
            }
        }
        
        public static string Text_MousePort {
            get {
                return ResourceManager.GetString("Text_MousePort", resourceCulture);
            }
        }
        
        public static string Text_MousePortNoDeviceConnected {
            get {
                return ResourceManager.GetString("Text_MousePortNoDeviceConnected", resourceCulture);
            }
        }
        
        public static string Text_Next {
            get {
                return ResourceManager.GetString("Text_Next", resourceCulture);
            }
        }
        
        public static string Text_NoDeviceConnected {
            get {
                return ResourceManager.GetString("Text_NoDeviceConnected", resourceCulture);
            }
        }
        
        public static string Text_NonMouseDeviceWarningTooltip {
            get {
                return ResourceManager.GetString("Text_NonMouseDeviceWarningTooltip", resourceCulture);
            }
        }

        public static string Text_Off {
            get {
                return ResourceManager.GetString("Text_Off", resourceCulture);
            }
        }

        public static string Text_On {
            get {
                return ResourceManager.GetString("Text_On", resourceCulture);
            }
        }

        public static string Text_PictureByPicture {
            get {
                return ResourceManager.GetString("Text_PictureByPicture", resourceCulture);
            }
        }
        
        public static string Text_PictureInPicture {
            get {
                return ResourceManager.GetString("Text_PictureInPicture", resourceCulture);
            }
        }

        public static string Text_SelectViewingMode {
            get {
                return ResourceManager.GetString("Text_SelectViewingMode", resourceCulture);
            }
        }
        
        public static string Text_SpliteScreenSettings {
            get {
                return ResourceManager.GetString("Text_SpliteScreenSettings", resourceCulture);
            }
        }
        
        public static string Text_Step1 {
            get {
                return ResourceManager.GetString("Text_Step1", resourceCulture);
            }
        }
        
        public static string Text_Step1Content1 {
            get {
                return ResourceManager.GetString("Text_Step1Content1", resourceCulture);
            }
        }
        
        public static string Text_Step1Content2 {
            get {
                return ResourceManager.GetString("Text_Step1Content2", resourceCulture);
            }
        }
        
        public static string Text_Step2 {
            get {
                return ResourceManager.GetString("Text_Step2", resourceCulture);
            }
        }
        
        public static string Text_Step2Content1 {
            get {
                return ResourceManager.GetString("Text_Step2Content1", resourceCulture);
            }
        }
        
        public static string Text_Step2Content2 {
            get {
                return ResourceManager.GetString("Text_Step2Content2", resourceCulture);
            }
        }
        
        public static string Text_Step3 {
            get {
                return ResourceManager.GetString("Text_Step3", resourceCulture);
            }
        }
        
        public static string Text_Step3Content1 {
            get {
                return ResourceManager.GetString("Text_Step3Content1", resourceCulture);
            }
        }
        
        public static string Text_Step3Content2 {
            get {
                return ResourceManager.GetString("Text_Step3Content2", resourceCulture);
            }
        }

        public static string Text_Supported {
            get {
                return ResourceManager.GetString("Text_Supported", resourceCulture);
            }
        }

        public static string Text_SupportedDescription {
            get {
                return ResourceManager.GetString("Text_SupportedDescription", resourceCulture);
            }
        }
        
        public static string Text_SwitchInputsButton {
            get {
                return ResourceManager.GetString("Text_SwitchInputsButton", resourceCulture);
            }
        }
        
        public static string Text_Tutorial {
            get {
                return ResourceManager.GetString("Text_Tutorial", resourceCulture);
            }
        }

        public static string Text_UnSupported {
            get {
                return ResourceManager.GetString("Text_UnSupported", resourceCulture);
            }
        }
        
        public static string Text_UnSupportedDescription {
            get {
                return ResourceManager.GetString("Text_UnSupportedDescription", resourceCulture);
            }
        }
        
        public static string Text_UnSupportedTooltipContent1 {
            get {
                return ResourceManager.GetString("Text_UnSupportedTooltipContent1", resourceCulture);
            }
        }
        
        public static string Text_UnSupportedTooltipContent2 {
            get {
                return ResourceManager.GetString("Text_UnSupportedTooltipContent2", resourceCulture);
            }
        }
        
        public static string Text_UnSupportedTooltipTitle1 {
            get {
                return ResourceManager.GetString("Text_UnSupportedTooltipTitle1", resourceCulture);
            }
        }
        
        public static string Text_UnSupportedTooltipTitle2 {
            get {
                return ResourceManager.GetString("Text_UnSupportedTooltipTitle2", resourceCulture);
            }
        }
        
        public static string Text_Video {
            get {
                return ResourceManager.GetString("Text_Video", resourceCulture);
            }
        }
        
        public static string Text_ViewTutorial {
            get {
                return ResourceManager.GetString("Text_ViewTutorial", resourceCulture);
            }
        }
        
        public static string Text_WarningLayout1 {
            get {
                return ResourceManager.GetString("Text_WarningLayout1", resourceCulture);
            }
        }
        
        public static string Text_WarningLayout2 {
            get {
                return ResourceManager.GetString("Text_WarningLayout2", resourceCulture);
            }
        }
        
        public static string Text_WhatIsGearSwitch {
            get {
                return ResourceManager.GetString("Text_WhatIsGearSwitch", resourceCulture);
            }
        }
        
        public static string Text_WhatIsGearSwitchContent1 {
            get {
                return ResourceManager.GetString("Text_WhatIsGearSwitchContent1", resourceCulture);
            }
        }
        
        public static string Text_WhatIsGearSwitchContent2 {
            get {
                return ResourceManager.GetString("Text_WhatIsGearSwitchContent2", resourceCulture);
            }
        }
    }
}
