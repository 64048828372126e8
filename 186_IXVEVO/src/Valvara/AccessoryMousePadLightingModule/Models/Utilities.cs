/*
 * Shared helpers for the mouse pad lighting module: a JSON deep clone used by the event payloads,
 * a lazily loaded style dictionary, an animation interval scaled by color count, and builders for
 * color picker menu items. The interval helper picks a LightingFormula call by effect, then
 * multiplies by the number of colors involved. The menu builders attach the caller's command and
 * place items in fixed group names.
 */
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Properties;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using Newtonsoft.Json;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    public static class Utilities
    {
        /// <summary>
        /// Filled on the first read of Resources and reused afterwards.
        /// </summary>
        private static ResourceDictionary _resources;
        /// <summary>
        /// Extension method that deep copies by serializing source to JSON and reading it back, so
        /// the copy shares no references with the source. A null source returns default(T).
        /// </summary>
        public static T CloneJson<T>(this T source)
        {
            if (source == null)
            {
                return default;
            }

            // initialize inner objects individually for example in default constructor some list property initialized with some values,
            // but in 'source' these items are cleaned - without ObjectCreationHandling.Replace default constructor values will be added to result
            var deserializeSettings = new JsonSerializerSettings
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), deserializeSettings);
        }
        public static ResourceDictionary Resources
        {
            get
            {
                // Built only on first access; the relative pack URI points at the style XAML
                // inside this module's assembly.
                if (_resources == null)
                {
                    _resources = new ResourceDictionary
                    {
                        Source = new System.Uri("/IXVEVO.Omen.AccessoryMousePadLightingModule;component/Styles/AccessoryMousePadLightingStyle.xaml", System.UriKind.Relative)
                    };
                }
                return _resources;
            }
        }
        /// <summary>
        /// Multiplies the per-color interval from LightingFormula by a color count. Example:
        /// Breathing with two entries in ColorArray returns twice GetBreathingColorInterval(Speed).
        /// An effect value outside the enum leaves the interval at 0.
        /// </summary>
        public static int GetAnimationLightingInterval(KBLightingAniEffectInfo settings)
        {
            int interval = 0;
            AnimationEffectType effect = (AnimationEffectType)settings.Effect;
            bool isSpecColorScheme = settings.Scheme == KeyboardLightingConsts.KbColorScheme.Themes;
            // Multi-color applies only to the Themes scheme with the rainbow preset, and this flag
            // also changes the ColorLoop and Wave formulas.
            bool isMultiColorEffect = isSpecColorScheme && settings.Themes == KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW;
            switch (effect)
            {
                case AnimationEffectType.ColorLoop:
                    interval = LightingFormula.GetColorCycleColorInterval(isMultiColorEffect, settings.Speed);
                    break;
                case AnimationEffectType.Breathing:
                    interval = LightingFormula.GetBreathingColorInterval(settings.Speed);
                    break;
                case AnimationEffectType.Blinking:
                    interval = LightingFormula.GetBlinkingColorInterval(settings.Speed);
                    break;
                case AnimationEffectType.Wave:
                    interval = LightingFormula.GetWaveColorInterval(isMultiColorEffect, settings.Speed);
                    break;
            }

            if (isMultiColorEffect)
            {
                // The rainbow preset scales by 12 whatever ColorArray holds.
                interval *= 12;
            }
            else
            {
                // Other themes count as three colors; custom colors use the array size, so an
                // empty array gives 0.
                int effect_colors = isSpecColorScheme ? 3 : settings.ColorArray.Count;
                interval *= effect_colors;
            }

            return interval;
        }
        /// <summary>
        /// Shares MenuGroupName with the Advanced button and starts checked; MenuData tells the two
        /// buttons apart.
        /// </summary>
        public static MenuItem GetColorPickerBasicBtn(DelegateCommand<string> menuCommand)
        {
            return new MenuItem
            {
                MenuName = Properties.Resources.Text_Basic,
                MenuCommand = menuCommand,
                MenuData = "Basic",
                MenuChecked = true,
                MenuGroupName = "MousePadColorPickerBasicAdvancedGroup"
            };
        }
        /// <summary>
        /// Counterpart of the Basic button in the same group, starting unchecked.
        /// </summary>
        public static MenuItem GetColorPickerAdvancedBtn(DelegateCommand<string> menuCommand)
        {
            return new MenuItem
            {
                MenuName = Properties.Resources.Text_Advanced,
                MenuCommand = menuCommand,
                MenuData = "Advanced",
                MenuChecked = false,
                MenuGroupName = "MousePadColorPickerBasicAdvancedGroup"
            };
        }
        /// <summary>
        /// Builds one unchecked swatch per string in ColorPickerConsts.ColorList, in list order.
        /// Each string is parsed into the brush and also kept as MenuData.
        /// </summary>
        public static ObservableCollection<IMenuItem> GetColorButtonCollection(DelegateCommand<string> menuCommand)
        {
            ObservableCollection<IMenuItem> list = new ObservableCollection<IMenuItem>();
            foreach (string c in ColorPickerConsts.ColorList)
            {
                // MenuStyle is null if the application resource is missing or is not a Style,
                // because of the as cast.
                list.Add(new MiniColorPickerMenuItem()
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(c),
                    MenuCommand = menuCommand,
                    MenuData = c,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = "MousePadColorButtonCollectionGroup",
                    MenuChecked = false
                });
            }
            return list;
        }
    }
}
