/*
 * Decides whether the profile feature applies on this machine, and whether a given UI module name
 * takes part in profiles. The machine-level answer, IsProfileEligible, combines two checks. The
 * first asks whether DeviceModel.Instance reports any accessory type from a fixed list as
 * attached. The second asks whether the current device reports one of several power-button, fan or
 * unified-settings features, or the TUFX feature on a device type other than Jamaica. Module-level
 * answers come from a fixed set of control names, with DraxLightingControl further gated by
 * DeviceModel.ThisDevice. Nothing here holds mutable state, so each result depends only on what
 * DeviceModel reports at call time.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using System.Linq;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    /// <summary>
    ///     This is IXVEVO Omen PC Hub specific list for Profile UX Module which has multiple devices support for PC and has a List of Supported Devices
    /// </summary>
    public static class ProfileSupportedDeviceList
    {
        // Supported device list
        private static readonly HashSet<string> SupportedModules = new HashSet<string>()
        {
            // Device List Below
            // Woody/Ziggy
            "KeyboardControl",
            "AccessoryKeyboardLightingControl",
            "Woody2LightingControl",
            "AccessoryMousePadLightingControl",
            "AccessoryMouseLightingV2Control",
            "AccessoryKeyboardMacrosControl",
            "AccessoryMouseMacroV2Control",
            "AccessoryMouseSettingV2Control",

            // McCree
            "McCreePowerControl",

            // AlmacantFullRGB/AlmacantLEDRGB
            "FourZoneControl",

            // Performance
            "PerformanceControl",

            // NLH Jawa
            "JawaDisplayControl",
            "JawaLightingControl",
            "JawaPictureControl",

            // Headset
            "AccessoryHeadsetAudioLabControl",
            "AccessoryHeadsetZazuAudioLabControl",
            "AccessoryHeadsetLightingControl",
            "AccessoryHeadsetZazuLightingControl",
            "AccessoryHeadsetSombraAudioLabControl",
            "AccessoryHeadsetFoghornAudioLabControl",

            // Viper
            "AccessorySpeakerViperAudioLabControl",
            "AccessorySpeakerViperLightingControl",

            // NLH Ewok
            "EwokPictureControl",
            "EwokDisplayControl",
            "EwokLightingControl",

            // NLH Drax
            "DraxLightingControl",

            // Memory
            "MemoryLightingControl",

            // DaisyChainFans
            "OrisaLightingControl", 
            "ArticunoLightingControl",
            "SnowballLightingControl", 
            "SnowflakeLightingControl",
            "DaisyChainFanControl",
            "DaisyChainLightingControl",

            // Daffy2
            "Daffy2LightingControl",
            "Daffy2MacroControl",
            "Daffy2SettingControl",

            // Drake2
            "Drake2LightingControl",
            "Drake2MacroControl",
            "Drake2SettingControl",

            // Winston
            "WinstonLightingControl",
            "WinstonMacroControl",
            "WinstonSettingControl",

            // Jolteon
            "JolteonLightingControl",
            "JolteonMacroControl",
            "JolteonSettingControl",
            "JolteonPowerControl",
            "Woody2MacroControl",

            // NLH FAN
            "FanControl",

            // NLH Cirrus
            "CirrusDisplayControl",
            "CirrusPictureControl",

            // Rath
            "RathPictureControl",
            "RathDisplayControl",

            // Hypno
            "HypnoPictureControl",
            "HypnoSettingControl",
            "HypnoOverlayControl",

            // Redd
            "ReddPictureControl",
            "ReddSettingControl",
            "ReddOverlayControl",

            // Nook
            "NookPictureControl",
            "NookSettingControl",
            "NookOverlayControl",

            // KKSlider
            "KKSliderPictureControl",
            "KKSliderSettingControl",
            "KKSliderOverlayControl",

            // Gulliver
            "GulliverPictureControl",
            "GulliverSettingControl",
            "GulliverOverlayControl",

            // Isabelle
            "IsabellePictureControl",
            "IsabelleSettingControl",
            "IsabelleOverlayControl",

            // Blathers
            "BlathersPictureControl",
            "BlathersSettingControl",
            "BlathersOverlayControl",

            // Resetti
            "ResettiPictureControl",
            "ResettiSettingControl",
            "ResettiOverlayControl",

            // Jynx
            "JynxPictureControl",
            "JynxSettingControl",
            "JynxOverlayControl",

            // Mew
            "MewPictureControl",
            "MewLightingControl",
            "MewSettingControl",
            "MewOverlayControl",

            // Raiden
            "RaidenPictureControl",
            "RaidenSettingControl",
            "RaidenOverlayControl",

            // Spyro
            "SpyroPictureControl",
            "SpyroSettingControl",
            "SpyroOverlayControl",

            // Parappa
            "PaRappaPictureControl",
            "PaRappaSettingControl",
            "PaRappaOverlayControl",

            // Ratchet
            "RatchetPictureControl",
            "RatchetSettingControl",
            "RatchetOverlayControl",

            // Clank
            "ClankPictureControl",
            "ClankSettingControl",
            "ClankOverlayControl",

            // Drake
            "DrakePictureControl",
            "DrakeSettingControl",
            "DrakeOverlayControl",
            "DrakeAudioControl",

            // Crash
            "CrashPictureControl",
            "CrashLightingControl",
            "CrashSettingControl",
            "CrashOverlayControl",
            "CrashAudioControl",

            // Spike
            "SpikePictureControl",
            "SpikeLightingControl",
            "SpikeSettingControl",
            "SpikeOverlayControl",
            "SpikeAudioControl",

            // Sly
            "SlyPictureControl",
            "SlyLightingControl",
            "SlySettingControl",
            "SlyOverlayControl",
            "SlyAudioControl",

            // Sackboy
            "SackboyPictureControl",
            "SackboySettingControl",
            "SackboyOverlayControl"
        };

        /// <summary>
        /// Returns true as soon as DeviceModel reports any one of the listed accessory types
        /// attached, and returns false only after every type has been checked without a hit.
        /// </summary>
        public static bool IsProfileSupportedDeviceAttached()
        {
            // A fresh list is built on each call, and the order of its entries is the order in
            // which attachments are queried.
            var supportedDevices = GetProfileSupportedDevicesList();
            foreach (AccessoryType device in supportedDevices)
            {
                // The loop stops on the first attached type, so later types are not queried once
                // an earlier one matches. For example, with only a Keyboard attached, only Mouse
                // and then Keyboard are checked.
                if (DeviceModel.Instance.IsAccessoryAttached(device))
                {
                    return true;
                }
            }

            // Reached only when none of the listed types is attached.
            return false;
        }

        /// <summary>
        /// Each call returns a new mutable list, so a caller that adds or removes entries changes
        /// only its own list and not what later calls or IsProfileSupportedDeviceAttached see. An
        /// accessory type counts toward profile eligibility only if it appears here.
        /// </summary>
        public static List<AccessoryType> GetProfileSupportedDevicesList()
        {
            return new List<AccessoryType>
            {
                AccessoryType.Mouse,
                AccessoryType.Keyboard,
                AccessoryType.MousePad,
                AccessoryType.Headset,
                AccessoryType.Speaker,
                AccessoryType.FourZone,
                AccessoryType.OmenPc,
                AccessoryType.Memory,
                AccessoryType.HeadsetSource,
                AccessoryType.WindRoar,
                AccessoryType.Sonix,
                AccessoryType.OmenScorpion,
                AccessoryType.KixPurple,
                AccessoryType.KixGreen,
                AccessoryType.Kix,
                AccessoryType.OrisaKeyboard,
                AccessoryType.SnowballMouse,
                AccessoryType.SnowflakeMousepad,
                AccessoryType.Woody2Keyboard,
                AccessoryType.Woody2Mouse,
                AccessoryType.Woody2Mousepad,
                AccessoryType.Daffy2Keyboard,
                AccessoryType.Daffy2MouseEscort,
                AccessoryType.Drake2Keyboard,
                AccessoryType.Drake2MouseSentinel,
                AccessoryType.WinstonKeyboard,
                AccessoryType.WinstonMouseV2,
                AccessoryType.JolteonKeyboard,
                AccessoryType.JolteonMouse,
                AccessoryType.JolteonMousePad,
                AccessoryType.Fan,
                AccessoryType.Cirrus,
                AccessoryType.Rath,
                AccessoryType.Raiden,
                AccessoryType.Hypno,
                AccessoryType.Isabelle,
                AccessoryType.Gulliver,
                AccessoryType.KKSlider,
            };
        }
        
        public static bool IsProfileEligible()
        {
            // The attachment check runs first, and short-circuit evaluation means the feature
            // queries in IsProfileSupportedFeatures run only when no supported accessory is
            // attached.
            return IsProfileSupportedDeviceAttached() || IsProfileSupportedFeatures();
        }

        public static bool IsProfileSupportedFeatures()
        {
            // Features are read for the device returned by GetDevice, and both lookups here run on
            // every call before any Contains test is made.
            var features = DeviceModel.Instance.GetDeviceFeatures(DeviceModel.Instance.GetDevice());
            // Optional features are requested only for the UnifiedSettings category, and the
            // result is tested only for OmenOptionalUnifiedSettings below.
            var OmenOptionalFeatures = DeviceModel.Instance.GetOmenOptionalFeatures(OmenOptionalDeviceEnum.UnifiedSettings);

            var isDrax = features.Contains(DeviceFeature.TUFX);
            // TUFX alone is not enough; it counts only together with this flag, which is false
            // when DeviceModel.ThisDevice, cast to DeviceType, is Jamaica.
            bool supportedPid = (DeviceType)DeviceModel.ThisDevice != DeviceType.Jamaica;

            // Any one of the six power-button or fan features, or the unified-settings optional
            // feature, makes the device eligible whatever its type; otherwise the result rests on
            // the last term. For example, a Jamaica device whose only listed feature is TUFX
            // yields false, while the same features on any other device type yield true.
            return features.Contains(DeviceFeature.PowerButtonControl)
                || features.Contains(DeviceFeature.PowerButtonControlVoodoo)
                || features.Contains(DeviceFeature.NonHyPowerButtonControlVoodoo)
                || features.Contains(DeviceFeature.IntelPowerButtonControlVoodoo)
                || features.Contains(DeviceFeature.LegacyPowerButtonControl)
                || features.Contains(DeviceFeature.FanV2PowerMode)

                || OmenOptionalFeatures.Contains(DeviceFeature.OmenOptionalUnifiedSettings)

                || (isDrax && supportedPid);
        }

        /// <summary>
        /// This overload queries no device features. It checks whether the name is in
        /// SupportedModules using the set's default string comparison, which is exact and
        /// case-sensitive, so a null, unknown or differently cased name yields false.
        /// </summary>
        public static bool IsProfileSupportedFeatures(string moduleName)
        {
            var isSupportedModule = SupportedModules.Contains(moduleName);
            // Only DraxLightingControl gets a device-type check; every other name in the set is
            // accepted on any device.
            if (moduleName == "DraxLightingControl" && isSupportedModule)
            {
                // Only Jamaica turns the result to false; Tianna and any device type not named in
                // the switch leave it true.
                switch ((DeviceType)DeviceModel.ThisDevice)
                {
                    case DeviceType.Jamaica:
                        isSupportedModule = false;
                        break;
                    case DeviceType.Tianna:
                        isSupportedModule = true;
                        break;
                }
            }
            // Returns the set membership result, possibly overridden above for DraxLightingControl
            // on Jamaica.
            return isSupportedModule;
        }
    }
}
