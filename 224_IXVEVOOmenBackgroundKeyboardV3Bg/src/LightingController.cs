/*
 * Replays a keyboard's stored single-color lighting to the device and records the keyboard's own
 * lighting hotkeys back into storage. ResetLighting loads the main settings and sends brightness
 * in the form that the type's capability table names. It then sends the static, animation or off
 * effect and writes it to flash where the type requires that. KeyPressedAutoReport turns a button
 * report into a brightness value, an off state, a static template or an animation effect. It
 * updates the matching stored settings, sends animations and manual static changes to the device,
 * and saves the main settings last.
 */
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryBg;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard;

namespace IXVEVO.Omen.Background.KeyboardV3Bg
{
    public class LightingController
    {
        #region Enum

        const string TAG = "KeyboardV3Bg";

        /// <summary>
        /// Raw button numbers that Woody2 reports. Other types instead use the named
        /// ButtonPressedType values together with a status code.
        /// </summary>
        const byte AB_BRIGHTNESS = 0x11;
        const byte AB_LIGHTING_HOTKEY01 = 0x20;
        const byte AB_LIGHTING_HOTKEY02 = 0x21;
        const byte AB_LIGHTING_HOTKEY03 = 0x22;
        const byte AB_LIGHTING_HOTKEY04 = 0x23;
        const byte AB_LIGHTING_HOTKEY05 = 0x24;
        const byte AB_LIGHTING_HOTKEY06 = 0x25;

        #endregion

        #region Variable

        private LockCount _lockCount;
        private AccessoryType _type;

        /// <summary>
        /// Holds the persisted main, static, animation and backup-template settings for this type.
        /// </summary>
        private ISingleColorStorageModel _storage;
        private IDeviceLightingHelper _hidHelper;

        #endregion

        #region Constructor (Life Cycle)

        public LightingController(LockCount lockCount, AccessoryType type, bool supportProfile)
        {
            _lockCount = lockCount;
            _type = type;
            _storage = new SingleColorStorageModel(type);
            _hidHelper = new DeviceLightingHelper(type);
        }

        #endregion

        #region Public Function

        /// <summary>
        /// Returns true whenever it finishes, so a failure only shows up as an exception from the
        /// helper. Brightness is sent before the mode. A type whose BrightnessControlType is
        /// neither of the two listed types gets no brightness command, and a mode outside the three
        /// cases sends no effect.
        /// </summary>
        public async Task<bool> ResetLighting()
        {
            // Load
            var mainSettings = _storage.RegLoadMainSettings();

            // Brightness
            if (LightingCapabilities.BrightnessControlType[_type] == typeof(LEDBrightnessLevelUnidentified))
            {
                await _hidHelper.SetAllKeyboardBrightnessLevelUnidentified(mainSettings.Brightness);
            }
            else if (LightingCapabilities.BrightnessControlType[_type] == typeof(LEDBrightnessLevel))
            {
                await _hidHelper.SetAllKeyboardBrightnessLevel(mainSettings.BrightnessPercentage);
            }

            // Mode
            switch (mainSettings.Mode)
            {
                case LightingMode.Static:
                    await _hidHelper.SetStaticLighting(_storage.RegLoadStaticSettings());
                    // For Woody2 the static effect is not written to flash even when
                    // AlwaysStoreToFlash is set, although animation and off still are.
                    if (LightingCapabilities.AlwaysStoreToFlash[_type] && _type != AccessoryType.Keyboard_Woody2)
                    {
                        await _hidHelper.StoreLightingEffectDataToFlash();
                    }
                    break;
                case LightingMode.Animation:
                    await _hidHelper.SetAnimationLighting(_storage.RegLoadAnimationSettings());
                    if (LightingCapabilities.AlwaysStoreToFlash[_type])
                    {
                        await _hidHelper.StoreLightingEffectDataToFlash();
                    }
                    break;
                case LightingMode.Off:
                    await _hidHelper.SetOffLighting();
                    if (LightingCapabilities.AlwaysStoreToFlash[_type])
                    {
                        await _hidHelper.StoreLightingEffectDataToFlash();
                    }
                    break;
            }

            return true;
        }

        public async Task KeyPressedAutoReport(ButtonPressedInfoReport report)
        {
            // For types other than Woody2, only BRIGHTNESS_CHANGE and LIGHTING_CHANGE reports get
            // past here. Every Woody2 report passes, and the Is* checks below match its raw button
            // numbers.
            if ((_type != AccessoryType.Keyboard_Woody2) &&
                (report.ButtonNumber != ButtonPressedType.BRIGHTNESS_CHANGE) &&
                (report.ButtonNumber != ButtonPressedType.LIGHTING_CHANGE))
            {
                return;
            }
            this.LogInfo(message: $"[{TAG}] {nameof(LightingController)}.{nameof(KeyPressedAutoReport)}: Called");

            // Load
            var storage = _storage;
            var mainSettings = storage.RegLoadMainSettings();

            // Check
            var staticTemplate = (CommonStaticTemplate)(-1);
            var animationEffect = unchecked((CommonAnimationEffect)(-1));
            bool changeManual = false;
            // The checks run in order and the first match wins. Example for a type other than
            // Woody2: LIGHTING_CHANGE with status 2 picks Breathing, and status 162 restores the
            // backup static template as a manual change. A report that matches none of them still
            // saves the unchanged main settings again at the end.
            if (IsBrightnessChange(report))
            {
                if (LightingCapabilities.BrightnessControlType[_type] == typeof(LEDBrightnessLevelUnidentified))
                {
                    mainSettings.Brightness = McuKeyboardConverter.ConvertBrightnessLevelUnidentified(report.ButtonStatus);
                }
                else if (LightingCapabilities.BrightnessControlType[_type] == typeof(LEDBrightnessLevel))
                {
                    mainSettings.BrightnessPercentage = McuKeyboardConverter.ConvertBrightnessLevel(report.ButtonStatus);
                }
            }
            else if (IsAllLedOff(report))
            {
                // Off only changes the stored mode. No command is sent to the device from this
                // handler.
                mainSettings.Mode = LightingMode.Off;
            }
            else if (IsAllLedOn(report))
            {
                // All-on only records the ALL template index. Nothing is sent to the device,
                // because changeManual stays false.
                staticTemplate = CommonStaticTemplate.ALL;
            }
            else if (IsBreathing(report))
            {
                animationEffect = CommonAnimationEffect.Breathing;
            }
            else if (IsWaveLeftToRight(report))
            {
                animationEffect = CommonAnimationEffect.RightWave;
            }
            else if (IsWaveRightToLeft(report))
            {
                animationEffect = CommonAnimationEffect.LeftWave;
            }
            else if (IsRipple(report))
            {
                animationEffect = CommonAnimationEffect.Ripple;
            }
            else if (IsStaticLightingMode(report))
            {
                // Restores the template that was backed up and marks it as a manual change, so it
                // is sent to the device below.
                staticTemplate = storage.RegLoadBackupStaticTemplate();
                changeManual = true;
            }

            if (staticTemplate != (CommonStaticTemplate)(-1))
            {
                mainSettings.Mode = LightingMode.Static;

                // The stored index is the template's position in this type's list, not its enum
                // value. A template missing from the list leaves the static settings untouched,
                // but the mode is still set to Static.
                var list = LightingCapabilities.StaticTemplateList[_type];
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i] == staticTemplate)
                    {
                        var settings = storage.RegLoadStaticSettings();
                        settings.CurrentTemplateIndex = i;
                        storage.RegSaveStaticSettings(settings);
                        if (changeManual)
                        {
                            await _hidHelper.SetStaticLighting(settings);
                            if (LightingCapabilities.AlwaysStoreToFlash[_type] && _type != AccessoryType.Keyboard_Woody2)
                            {
                                await _hidHelper.StoreLightingEffectDataToFlash();
                            }
                        }
                        break;
                    }
                }
            }

            // The effect is matched by its int value against the stored effect list. If nothing
            // matches, the mode becomes Animation without any device command or saved index.
            if ((int)animationEffect != -1)
            {
                mainSettings.Mode = LightingMode.Animation;

                var settings = storage.RegLoadAnimationSettings();
                for (int i = 0; i < settings.EffectInfos.Count; i++)
                {
                    if (settings.EffectInfos[i].Effect == (int)animationEffect)
                    {
                        settings.CurrentEffectIndex = i;
                        storage.RegSaveAnimationSettings(settings);
                        await _hidHelper.SetAnimationLighting(settings);
                        if (LightingCapabilities.AlwaysStoreToFlash[_type])
                        {
                            await _hidHelper.StoreLightingEffectDataToFlash();
                        }
                        break;
                    }
                }
            }

            // Saved last, so a brightness change or mode switch is kept even when no device
            // command was sent.
            storage.RegSaveMainSettings(mainSettings);
        }

        #endregion

        #region Private Function

        #region [Auto Report]

        /// <summary>
        /// For Woody2 each Is* helper reads the raw button number, and the status only matters for
        /// hotkey 1. For other types they read a LIGHTING_CHANGE status code, except brightness,
        /// which uses the button alone.
        /// </summary>
        private bool IsBrightnessChange(ButtonPressedInfoReport report)
        {
            if (_type == AccessoryType.Keyboard_Woody2)
            {
                return report.ButtonNumber == (ButtonPressedType)AB_BRIGHTNESS;
            }
            else
            {
                return report.ButtonNumber == ButtonPressedType.BRIGHTNESS_CHANGE;
            }
        }

        private bool IsAllLedOff(ButtonPressedInfoReport report)
        {
            if (_type == AccessoryType.Keyboard_Woody2)
            {
                // Woody2 hotkey 1 serves as both off and on, told apart by whether the status is
                // zero.
                return (report.ButtonNumber == (ButtonPressedType)AB_LIGHTING_HOTKEY01) &&
                       (report.ButtonStatus == 0);
            }
            else
            {
                return (report.ButtonNumber == ButtonPressedType.LIGHTING_CHANGE) &&
                       (report.ButtonStatus == 0);
            }
        }

        private bool IsAllLedOn(ButtonPressedInfoReport report)
        {
            if (_type == AccessoryType.Keyboard_Woody2)
            {
                return (report.ButtonNumber == (ButtonPressedType)AB_LIGHTING_HOTKEY01) &&
                       (report.ButtonStatus != 0);
            }
            else
            {
                // All-on for other types needs status 159 exactly. Any other status falls through
                // to the later checks.
                return (report.ButtonNumber == ButtonPressedType.LIGHTING_CHANGE) &&
                       (report.ButtonStatus == 159);
            }
        }

        private bool IsBreathing(ButtonPressedInfoReport report)
        {
            if (_type == AccessoryType.Keyboard_Woody2)
            {
                return report.ButtonNumber == (ButtonPressedType)AB_LIGHTING_HOTKEY02;
            }
            else
            {
                return (report.ButtonNumber == ButtonPressedType.LIGHTING_CHANGE) &&
                       (report.ButtonStatus == 2);
            }
        }

        private bool IsWaveLeftToRight(ButtonPressedInfoReport report)
        {
            if (_type == AccessoryType.Keyboard_Woody2)
            {
                return report.ButtonNumber == (ButtonPressedType)AB_LIGHTING_HOTKEY03;
            }
            else
            {
                return (report.ButtonNumber == ButtonPressedType.LIGHTING_CHANGE) &&
                       (report.ButtonStatus == 161);
            }
        }

        private bool IsWaveRightToLeft(ButtonPressedInfoReport report)
        {
            if (_type == AccessoryType.Keyboard_Woody2)
            {
                return report.ButtonNumber == (ButtonPressedType)AB_LIGHTING_HOTKEY04;
            }
            else
            {
                return (report.ButtonNumber == ButtonPressedType.LIGHTING_CHANGE) &&
                       (report.ButtonStatus == 160);
            }
        }

        private bool IsRipple(ButtonPressedInfoReport report)
        {
            if (_type == AccessoryType.Keyboard_Woody2)
            {
                return report.ButtonNumber == (ButtonPressedType)AB_LIGHTING_HOTKEY05;
            }
            else
            {
                return (report.ButtonNumber == ButtonPressedType.LIGHTING_CHANGE) &&
                       (report.ButtonStatus == 9);
            }
        }

        private bool IsStaticLightingMode(ButtonPressedInfoReport report)
        {
            if (_type == AccessoryType.Keyboard_Woody2)
            {
                return report.ButtonNumber == (ButtonPressedType)AB_LIGHTING_HOTKEY06;
            }
            else
            {
                return (report.ButtonNumber == ButtonPressedType.LIGHTING_CHANGE) &&
                       (report.ButtonStatus == 162);
            }
        }

        #endregion

        #endregion
    }
}
