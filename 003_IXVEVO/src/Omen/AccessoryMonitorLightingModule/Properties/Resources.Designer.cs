namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Properties
{
    using System;
    
    
    /// <summary>
    ///   強類型資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動產生的，透過 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 的工具。
    // 若要加入或移除成員，請編輯 .ResX 檔，然後再重新執行 ResGen
    // (以 /str 作為命令選項)，或重建 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.AccessoryMonitorLightingModule.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對
        ///   所有資源查閱都會使用這個屬性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查閱類似 10 Minutes 的當地語系化字串。
        /// </summary>
        public static string Text_10Minutes {
            get {
                return ResourceManager.GetString("Text_10Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 10 Seconds 的當地語系化字串。
        /// </summary>
        public static string Text_10Seconds {
            get {
                return ResourceManager.GetString("Text_10Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 1 Minute 的當地語系化字串。
        /// </summary>
        public static string Text_1Minute {
            get {
                return ResourceManager.GetString("Text_1Minute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Advanced 的當地語系化字串。
        /// </summary>
        public static string Text_Advanced {
            get {
                return ResourceManager.GetString("Text_Advanced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Animation 的當地語系化字串。
        /// </summary>
        public static string Text_Animation {
            get {
                return ResourceManager.GetString("Text_Animation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Apply 的當地語系化字串。
        /// </summary>
        public static string Text_Apply {
            get {
                return ResourceManager.GetString("Text_Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Apply to All Zones 的當地語系化字串。
        /// </summary>
        public static string Text_ApplyAllZones {
            get {
                return ResourceManager.GetString("Text_ApplyAllZones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Basic 的當地語系化字串。
        /// </summary>
        public static string Text_Basic {
            get {
                return ResourceManager.GetString("Text_Basic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Brightness 的當地語系化字串。
        /// </summary>
        public static string Text_Brightness {
            get {
                return ResourceManager.GetString("Text_Brightness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Color 的當地語系化字串。
        /// </summary>
        public static string Text_Color {
            get {
                return ResourceManager.GetString("Text_Color", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Copy to %1 Ambient Zone(s) 的當地語系化字串。
        /// </summary>
        public static string Text_CopyAmbientZone {
            get {
                return ResourceManager.GetString("Text_CopyAmbientZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Custom color 的當地語系化字串。
        /// </summary>
        public static string Text_CustomColor {
            get {
                return ResourceManager.GetString("Text_CustomColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Discard changes 的當地語系化字串。
        /// </summary>
        public static string Text_Discard {
            get {
                return ResourceManager.GetString("Text_Discard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Fade 的當地語系化字串。
        /// </summary>
        public static string Text_Fade {
            get {
                return ResourceManager.GetString("Text_Fade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Fade cycles through various colors. 的當地語系化字串。
        /// </summary>
        public static string Text_FadeDescription {
            get {
                return ResourceManager.GetString("Text_FadeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Fast 的當地語系化字串。
        /// </summary>
        public static string Text_Fast {
            get {
                return ResourceManager.GetString("Text_Fast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Hue 的當地語系化字串。
        /// </summary>
        public static string Text_Hue {
            get {
                return ResourceManager.GetString("Text_Hue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Intensity 的當地語系化字串。
        /// </summary>
        public static string Text_Intensity {
            get {
                return ResourceManager.GetString("Text_Intensity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Lighting 的當地語系化字串。
        /// </summary>
        public static string Text_Lighting {
            get {
                return ResourceManager.GetString("Text_Lighting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Medium 的當地語系化字串。
        /// </summary>
        public static string Text_Medium {
            get {
                return ResourceManager.GetString("Text_Medium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Mode 的當地語系化字串。
        /// </summary>
        public static string Text_Mode {
            get {
                return ResourceManager.GetString("Text_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 %1 Minute 的當地語系化字串。
        /// </summary>
        public static string Text_NumMinute {
            get {
                return ResourceManager.GetString("Text_NumMinute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 %1 Second 的當地語系化字串。
        /// </summary>
        public static string Text_NumSecond {
            get {
                return ResourceManager.GetString("Text_NumSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Off 的當地語系化字串。
        /// </summary>
        public static string Text_Off {
            get {
                return ResourceManager.GetString("Text_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Random Color 的當地語系化字串。
        /// </summary>
        public static string Text_RandomColor {
            get {
                return ResourceManager.GetString("Text_RandomColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Reset to Default 的當地語系化字串。
        /// </summary>
        public static string Text_ResetToDefault {
            get {
                return ResourceManager.GetString("Text_ResetToDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Reflection 的當地語系化字串。
        /// </summary>
        public static string Text_ScreenGlow {
            get {
                return ResourceManager.GetString("Text_ScreenGlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Reflection changes according to content on display. 的當地語系化字串。
        /// </summary>
        public static string Text_ScreenGlowDescription {
            get {
                return ResourceManager.GetString("Text_ScreenGlowDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Your %1 monitor illuminates your space with customizable lighting as a fun way to personalize your setup. 的當地語系化字串。
        /// </summary>
        public static string Text_ShuffleDescription {
            get {
                return ResourceManager.GetString("Text_ShuffleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Slow 的當地語系化字串。
        /// </summary>
        public static string Text_Slow {
            get {
                return ResourceManager.GetString("Text_Slow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Speed 的當地語系化字串。
        /// </summary>
        public static string Text_Speed {
            get {
                return ResourceManager.GetString("Text_Speed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Static 的當地語系化字串。
        /// </summary>
        public static string Text_Static {
            get {
                return ResourceManager.GetString("Text_Static", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查閱類似 Light 的當地語系化字串。
        /// </summary>
        public static string Text_TaskLight {
            get {
                return ResourceManager.GetString("Text_TaskLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ApplyAccessoryMonitorChangesDescription1.
        /// </summary>
        public static string ApplyAccessoryMonitorChangesDescription1 {
            get {
                return ResourceManager.GetString("ApplyAccessoryMonitorChangesDescription1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ApplyAccessoryMonitorChangesDescription2.
        /// </summary>
        public static string ApplyAccessoryMonitorChangesDescription2 {
            get {
                return ResourceManager.GetString("ApplyAccessoryMonitorChangesDescription2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CancelAccessoryMonitorChangesDescription1.
        /// </summary>
        public static string CancelAccessoryMonitorChangesDescription1 {
            get {
                return ResourceManager.GetString("CancelAccessoryMonitorChangesDescription1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CancelAccessoryMonitorChangesDescription2.
        /// </summary>
        public static string CancelAccessoryMonitorChangesDescription2 {
            get {
                return ResourceManager.GetString("CancelAccessoryMonitorChangesDescription2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hubs_DeviceListSubtitle_Loading.
        /// </summary>
        public static string Hubs_DeviceListSubtitle_Loading {
            get {
                return ResourceManager.GetString("Hubs_DeviceListSubtitle_Loading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to KimuraLightingMode.
        /// </summary>
        public static string KimuraLightingMode {
            get {
                return ResourceManager.GetString("KimuraLightingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message_DeviceDisconnected.
        /// </summary>
        public static string Message_DeviceDisconnected {
            get {
                return ResourceManager.GetString("Message_DeviceDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ResetAccessoryMonitorSettingsDescription1.
        /// </summary>
        public static string ResetAccessoryMonitorSettingsDescription1 {
            get {
                return ResourceManager.GetString("ResetAccessoryMonitorSettingsDescription1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ResetAccessoryMonitorSettingsDescription2.
        /// </summary>
        public static string ResetAccessoryMonitorSettingsDescription2 {
            get {
                return ResourceManager.GetString("ResetAccessoryMonitorSettingsDescription2", resourceCulture);
            }
        }
    }
}
