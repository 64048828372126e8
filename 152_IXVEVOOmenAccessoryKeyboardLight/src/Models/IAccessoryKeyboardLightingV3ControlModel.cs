/*
 * Declares what a keyboard lighting control model supplies: the device type, asset and preview
 * paths, where the keyboard image sits, the device helper and color storage, effect and template
 * labels, and the key layout. Woody2LightingControlModel builds its full KeyboardLayout from a few
 * variant-specific keys plus CommonKeyboardLayout.
 */
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models
{
    public interface IAccessoryKeyboardLightingV3ControlModel
    {
        AccessoryType Type { get; }
        string AssetFolder { get; }
        string ControlName { get; }
        string GaModuleName { get; }
        string PreviewGifPath { get; }

        double OffKeyboardLeft { get; }
        double OffKeyboardTop { get; }
        double StaticKeyboardLeft { get; }
        double StaticKeyboardTop { get; }

        IDeviceLightingHelper Hid { get; }
        ISingleColorStorageModel Storage { get; }

        /// <summary>
        /// Display text for each static template or animation effect. An effect missing from a map
        /// has no label there.
        /// </summary>
        Dictionary<CommonStaticTemplate, string> StaticTemplateTitleList { get; }
        Dictionary<CommonAnimationEffect, string> AnimationEffectTitleList { get; }
        Dictionary<CommonAnimationEffect, string> AnimationEffectShortcutList { get; }

        List<KeyboardKeyMenuItem> CommonKeyboardLayout { get; }
        /// <summary>
        /// The full key list for the connected keyboard. In Woody2 it is the layout-specific keys
        /// followed by the shared common keys.
        /// </summary>
        KeyboardKeyMenuItem[] KeyboardLayout { get; }
        void SetKeyboardCommonProperties(KeyboardControlViewModel keyboard);
        bool SupportLightingPreview { get; }
    }

}
