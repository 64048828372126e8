/*
 * Lighting control model for the Woody2 keyboard. It picks a 104-key or 105-key on-screen layout
 * from the language the device reports, and paints every key with WASD or standard brushes. Each
 * layout is built lazily on first read. It starts with the keys that differ between variants,
 * appends CommonKeyboardLayout, and then caches the array. KeyboardLayout queries the device each
 * time it is read, while the painting happens only once per cached array. The Fn shortcut labels
 * are cached the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using static Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.KeyboardLanguage;
using Properties = IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models
{
    public class Woody2LightingControlModel : AccessoryKeyboardLightingV3ControlModel
    {
        /// <summary>
        /// The W, A, S and D keys use the lighter brushes, and every other key uses the darker set,
        /// whose checked state turns red.
        /// </summary>
        private readonly SolidColorBrush _wasdFill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value: "#606060"));
        private readonly SolidColorBrush _wasdFillHover = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value: "#eeeeee"));
        private readonly SolidColorBrush _wasdFillChecked = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value: "#ffffff"));
        private readonly SolidColorBrush _stdKeyFill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value: "#303030"));
        private readonly SolidColorBrush _stdKeyFillHover = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value: "#eeeeee"));
        private readonly SolidColorBrush _stdKeyFillChecked = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value: "#ff0000"));

        /// <summary>
        /// Cached per-variant key arrays, filled on first read of KeyboardLayout104 or
        /// KeyboardLayout105.
        /// </summary>
        private KeyboardKeyMenuItem[] _keyboardLayout104;
        private KeyboardKeyMenuItem[] _keyboardLayout105;

        public override AccessoryType Type => AccessoryType.Keyboard_Woody2;

        public override string ControlName => "Woody2LightingControl";
        public override string GaModuleName => GaConstants.AccessoryKeyboardWoody2ModuleName;

        public override Dictionary<CommonAnimationEffect, string> AnimationEffectShortcutList
        {
            get
            {
                // Built once. Only Static, Breathing, Off and LightingPreview get Fn2 to Fn5
                // labels, and other effects have no entry.
                if (_animationEffectShortcutList == null)
                {
                    _animationEffectShortcutList = new Dictionary<CommonAnimationEffect, string>()
                    {
                        { CommonAnimationEffect.Static, Core.UI.Common.Properties.Resources.Text_KeyShortcutFn2 },
                        { CommonAnimationEffect.Breathing, Core.UI.Common.Properties.Resources.Text_KeyShortcutFn3 },
                        { CommonAnimationEffect.Off, Core.UI.Common.Properties.Resources.Text_KeyShortcutFn4 },
                        { CommonAnimationEffect.LightingPreview, Core.UI.Common.Properties.Resources.Text_KeyShortcutFn5 }
                    };
                }

                return _animationEffectShortcutList;
            }
        }

        public override KeyboardKeyMenuItem[] KeyboardLayout
        {
            get
            {
                var kbd = KeyboardLayout104;
                // Blocks the calling thread until the device reports its keyboard language.
                var language = Hid.GetKeyboardLanguage().Result;
                // US English, Korean and ANSI keep the 104-key layout. Any other reported language
                // falls through to the 105-key layout.
                switch (language)
                {
                    case LANGUAGE_US_ENGLISH:
                    case Korean:
                    case ANSI:
                        break;
                    default:
                        kbd = KeyboardLayout105;
                        break;
                }

                // Every key in an array is painted in the same pass, so an unset fill on the first
                // key means this array has not been painted yet.
                if (kbd[0].MenuFill == null)
                {
                    foreach (var key in kbd)
                    {
                        // The match is exact and case-sensitive against the key's MenuName, so
                        // only keys named exactly W, A, S or D get the WASD brushes.
                        var isWasdKey = key.MenuName == "W" || key.MenuName == "A" || key.MenuName == "S" || key.MenuName == "D";
                        key.MenuFill = isWasdKey ? _wasdFill : _stdKeyFill;
                        key.MenuFillHover = isWasdKey ? _wasdFillHover : _stdKeyFillHover;
                        key.MenuFillChecked = isWasdKey ? _wasdFillChecked : _stdKeyFillChecked;
                    }
                }
                return kbd;
            }
        }

        public KeyboardKeyMenuItem[] KeyboardLayout104
        {
            get
            {
                if (_keyboardLayout104 == null)
                {
                    // The 104-key layout has a separate backslash key above a one-row ENTER, and a
                    // left shift spanning x 15 to 76.
                    var keys = new List<KeyboardKeyMenuItem>()
                    {
                        new KeyboardKeyMenuItem(name: "\\|", "29", points: "406,93 406,118 445,118 445,93"),
                        new KeyboardKeyMenuItem(name: "'\"", "41", points: "355,122 355,147 380,147 380,122"),
                        new KeyboardKeyMenuItem(name: "ENTER", "43", points: "384,122 384,147 445,147 445,122"),
                        new KeyboardKeyMenuItem(name: "LEFT SHIFT", "44", points: "15,151 15,176 76,176 76,151"),
                    };
                    // The variant keys come first, so index 0 is always a layout-specific key,
                    // which is the key the paint check reads.
                    keys.AddRange(CommonKeyboardLayout);
                    _keyboardLayout104 = keys.ToArray();
                }

                return _keyboardLayout104;
            }
        }

        public KeyboardKeyMenuItem[] KeyboardLayout105
        {
            get
            {
                if (_keyboardLayout105 == null)
                {
                    // The 105-key layout has an L-shaped ENTER drawn as a six-point outline
                    // covering two rows. Its two Rects give the hit areas, for example 406,93 with
                    // size 40x26 for the top row. Left shift is shortened to end at x 47, which
                    // frees x 51 to 76 for an extra key.
                    var keys = new List<KeyboardKeyMenuItem>()
                    {
                        new KeyboardKeyMenuItem(name: "ENTER", "43", points: "406,93 406,118 413,118 413,147 445,147 445,93", new List<Rect>{new Rect(406, 93, 40, 26), new Rect(414, 118, 32, 30)}),
                        new KeyboardKeyMenuItem(name: "@'", "41", points: "355,122 355,147 380,147 380,122"),
                        new KeyboardKeyMenuItem(name: "-#", "42", points: "384,122 384,147 409,147 409,122"),
                        new KeyboardKeyMenuItem(name: "LEFT SHIFT", "44", points: "15,151 15,176 47,176 47,151"),
                        new KeyboardKeyMenuItem(name: "\"|", "45", points: "51,151 51,176 76,176 76,151"),
                    };
                    keys.AddRange(CommonKeyboardLayout);
                    _keyboardLayout105 = keys.ToArray();
                }

                return _keyboardLayout105;
            }
        }
    }
}
