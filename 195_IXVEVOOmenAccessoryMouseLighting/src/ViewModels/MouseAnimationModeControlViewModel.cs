/*
 * Drives the animation-mode lighting panel for one mouse zone. The constructor builds every menu,
 * swatch and color-slot item and wires each one to a lazily created command. UIControlZoneChange
 * then loads that zone's MouseAnimationModeData, picks the stored effect and syncs the controls to
 * it. CurrentEffect is the EffectList entry at _currentEffectIndex, so nothing that reads it may
 * run before a zone has been loaded. Each user edit changes CurrentEffect and then calls
 * SubmitCurrentSetting, which snapshots the data set and publishes it on the mouse lighting event.
 * The static HPA_ fields are overwritten along the way and are shared by every instance.
 */
using IXVEVO.Omen.AccessoryMouseLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.ViewModels
{
    public class MouseAnimationModeControlViewModel : MouseBaseControlViewModel
    {
        private IAccessoryMouseLightingControlModel _lightingModel;
        /// <summary>
        /// Stays -1 until UIControlZoneChange or EffectChange sets it. It is used as the index into
        /// EffectList and is also stored as the data set's Effect value.
        /// </summary>
        private int _currentEffectIndex = -1;
        /// <summary>
        /// Index in ColorArray of the color slot being edited. It is -1 until
        /// UpdateDeleteBtnVisibility records a slot, and the hue, brightness and swatch handlers
        /// write into ColorArray at this index.
        /// </summary>
        private int selectedZoneItemIndex = -1;

        private IMenuItem _effectComboBox;

        private string _effectDescription;

        private ImageSource _previewImgSource;

        /// <summary>
        /// Obtained from CurrentLightingObj.Data by a cast, which returns the same instance, so
        /// edits to it also change the object held by CurrentLightingObj until SubmitCurrentSetting
        /// publishes a copy.
        /// </summary>
        private MouseAnimationModeData CurrentEffectDataSet;
        private string _effectMenuLabel;
        private string _previewMenuLabel;

        #region Public DelegateCommand

        /// <summary>
        /// Each command is created on first access through ??, so the menu builders called from the
        /// constructor and any later binding all receive the same instance.
        /// </summary>
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand => _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(EffectChange));

        private DelegateCommand<string> _schemeButtonClickCommand;
        public DelegateCommand<string> SchemeButtonClickCommand => _schemeButtonClickCommand ?? (_schemeButtonClickCommand = new DelegateCommand<string>(SchemeButtonClick));

        private DelegateCommand<string> _themesMenuClickCommand;
        public DelegateCommand<string> ThemesMenuClickCommand => _themesMenuClickCommand ?? (_themesMenuClickCommand = new DelegateCommand<string>(ThemesButtonClick));

        private DelegateCommand<string> _aniAddDeleteColorCheckedCommand;
        public DelegateCommand<string> AniAddDeleteColorCheckedCommand => _aniAddDeleteColorCheckedCommand ?? (_aniAddDeleteColorCheckedCommand = new DelegateCommand<string>(OnAniAddDeleteBtnChecked));

        private DelegateCommand<string> _aniAddColorClickCommand;
        public DelegateCommand<string> AniAddColorClickCommand => _aniAddColorClickCommand ?? (_aniAddColorClickCommand = new DelegateCommand<string>(OnAniAddColorClick));

        private DelegateCommand<string> _aniDeleteColorClickCommand;
        public DelegateCommand<string> AniDeleteColorClickCommand => _aniDeleteColorClickCommand ?? (_aniDeleteColorClickCommand = new DelegateCommand<string>(OnAniDeleteClick));

        private DelegateCommand<string> _colorPickerClickCommand;
        public DelegateCommand<string> ColorPickerClickCommand => _colorPickerClickCommand ?? (_colorPickerClickCommand = new DelegateCommand<string>(ColorPickerSelChanged));

        private DelegateCommand<string> _ColorButtonClickCommand;
        public DelegateCommand<string> ColorClick => _ColorButtonClickCommand ?? (_ColorButtonClickCommand = new DelegateCommand<string>(ColorButtonClick));
        #endregion

        public MouseAnimationModeControlViewModel(IAnalyticsService analyticsService, IAccessoryMouseLightingControlModel lightingModel) :
            base(analyticsService, lightingModel, AccessoryMouseLightingConsts.MouseMode.Animation)
        {

            // The menus are built here and not in field initializers because the builders read the
            // command properties and the application's style resources.
            _lightingModel = lightingModel;
            EffectComboBox = GetEffectComboBox();

            SchemeButtonCollection = GetSchemeButtonCollection();
            ThemeButtonCollection = GetThemeButtonCollection();

            SpeedMenuLabel = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Speed;
            SlowMenuLabel = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Slow;
            MediumMenuLabel = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Medium;
            FastMenuLabel = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Fast;
            SmallMenuLabel = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Small;

            AddDelColorButtonCollection = GetAniAddDelColorButtonCollection();

            ColorPickerBasicBtn = GetColorPickerBasicBtn();
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn();

            ColorButtonCollection = GetColorButtonCollection();

            // BorderHeight, BorderWidth and the two slider image paths are set here on members
            // that the base class declares.
            BorderHeight = 21;
            BorderWidth = 48;
            HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";

            // Makes the first theme button, the rainbow entry, visible before any zone is loaded.
            // UpdateThemeChecked later hides it for every effect except ColorLoop.
            ThemeButtonCollection[0].MenuVisibility = true;
            // Seeds the static fields from the base flag and from Speed. This only reads Speed, so
            // no data set is needed yet.
            HPA_AdvColorUsageInAccessoryMouseLighting = HPA_AdvColorUsage;
            HPA_SelectedSpeed = Speed;
        }

        private IMenuItem GetEffectComboBox()
        {
            // MenuSelectedIndex of this combo becomes _currentEffectIndex, so the order of the
            // items (ColorLoop, Breathing, Blinking) has to match the positions in EffectList.
            var comboBox = new ComboBoxMenuItem
            {
                MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Select,
                MenuStyle = Application.Current.Resources["ComboBoxStyle2"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle2"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>
                {
                    new MenuItem
                    {
                        MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_ColorCycle,
                        MenuData = AccessoryMouseLightingConsts.MouseLightingEffect.ColorLoop.ToString(),
                    },
                    new MenuItem
                    {
                        MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Breathing,
                        MenuData = AccessoryMouseLightingConsts.MouseLightingEffect.Breathing.ToString(),
                    },
                    new MenuItem
                    {
                        MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Blinking,
                        MenuData = AccessoryMouseLightingConsts.MouseLightingEffect.Blinking.ToString(),
                    },
                },
            };

            return comboBox;
        }

        private ObservableCollection<IMenuItem> GetSchemeButtonCollection()
        {
            // UpdateSchemeChecked indexes this collection by the numeric KbColorScheme value, so
            // Themes must stay first and Custom second.
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem
                {
                    // Both buttons share MenuGroupName, which lets the view treat them as one
                    // exclusive group. The checked state is still set in code by
                    // UpdateSchemeChecked.
                    MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Theme,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = KeyboardLightingConsts.KbColorScheme.Themes.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryMouseAniColorScheme"
                },
                new KBLightingMenuItem
                {
                    MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Custom,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = KeyboardLightingConsts.KbColorScheme.Custom.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryMouseAniColorScheme"
                },
            };
        }

        private ObservableCollection<IMenuItem> GetThemeButtonCollection()
        {
            // The four theme buttons are ordered rainbow, Volcano, Jungle, Ocean, and
            // UpdateThemeChecked checks them by these fixed positions (0 to 3).
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem
                {
                    // The Galaxy button carries the SHOW_MODE_PRESET_RAINBOW value, which is the
                    // theme that UpdateThemeChecked allows only for ColorLoop.
                    MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Galaxy,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "AccessoryMouseAniThemes"
                },
                new KBLightingMenuItem
                {
                    MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Volcano,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Volcano.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "AccessoryMouseAniThemes"
                },
                new KBLightingMenuItem
                {
                    MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Jungle,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Jungle.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "AccessoryMouseAniThemes"
                },
                new KBLightingMenuItem
                {
                    MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Ocean,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Ocean.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "AccessoryMouseAniThemes"
                }
            };
        }

        /// <summary>
        /// Builds four color slots, so at most four colors can be shown and edited. Only the first
        /// slot starts visible and every slot starts disabled; UpdateSelectedEditColor recomputes
        /// both flags from ColorArray once a zone is loaded.
        /// </summary>
        public ObservableCollection<IMenuItem> GetAniAddDelColorButtonCollection()
        {
            ObservableCollection<IMenuItem> temp = new ObservableCollection<IMenuItem>();

            // MenuData holds the Text_1 to Text_4 resource strings. The handlers pass them to
            // int.Parse and subtract one, so each must be the decimal number of its slot.
            temp.Add(new KBLightingAniMenuItem
            {
                MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_1,
                MenuCommand = AniAddDeleteColorCheckedCommand,
                MenuAddCommand = AniAddColorClickCommand,
                MenuDeleteCommand = AniDeleteColorClickCommand,
                MenuData = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_1,
                MenuVisibility = true,
                MenuEnabled = false,
                MenuGroupName = "AccessoryMouseAniDelColor",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
            });
            temp.Add(new KBLightingAniMenuItem
            {
                MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_2,
                MenuCommand = AniAddDeleteColorCheckedCommand,
                MenuAddCommand = AniAddColorClickCommand,
                MenuDeleteCommand = AniDeleteColorClickCommand,
                MenuData = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_2,
                MenuVisibility = false,
                MenuEnabled = false,
                MenuGroupName = "AccessoryMouseAniDelColor",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
            });
            temp.Add(new KBLightingAniMenuItem
            {
                MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_3,
                MenuCommand = AniAddDeleteColorCheckedCommand,
                MenuAddCommand = AniAddColorClickCommand,
                MenuDeleteCommand = AniDeleteColorClickCommand,
                MenuData = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_3,
                MenuVisibility = false,
                MenuEnabled = false,
                MenuGroupName = "AccessoryMouseAniDelColor",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
            });
            temp.Add(new KBLightingAniMenuItem
            {
                MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_4,
                MenuCommand = AniAddDeleteColorCheckedCommand,
                MenuAddCommand = AniAddColorClickCommand,
                MenuDeleteCommand = AniDeleteColorClickCommand,
                MenuData = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_4,
                MenuVisibility = false,
                MenuEnabled = false,
                MenuGroupName = "AccessoryMouseAniDelColor",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
            });

            return temp;
        }

        /// <summary>
        /// The Basic and Advanced buttons share the MouseBasicAdv group and both call the base
        /// AdvBasicModeChange command. Basic starts checked.
        /// </summary>
        public IMenuItem GetColorPickerBasicBtn()
        {
            return new MenuItem
            {
                MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Basic,
                MenuCommand = AdvBasicModeChange,
                MenuData = KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = "MouseBasicAdv"
            };
        }

        public IMenuItem GetColorPickerAdvBtn()
        {
            return new MenuItem
            {
                MenuName = IXVEVO.Omen.AccessoryMouseLightingModule.Properties.Resources.Text_Advanced,
                MenuCommand = AdvBasicModeChange,
                MenuData = KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = "MouseBasicAdv"
            };
        }

        /// <summary>
        /// Builds one swatch per entry in ColorPickerConsts.ColorList. MenuData keeps the original
        /// string, which ColorButtonClick converts again when the swatch is clicked.
        /// </summary>
        private ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            ObservableCollection<IMenuItem> temp = new ObservableCollection<IMenuItem>();
            foreach (var colorString in ColorPickerConsts.ColorList)
            {
                temp.Add(new ColorPickerMenuItem
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(colorString),
                    MenuCommand = ColorClick,
                    MenuData = colorString,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = "MouseColorBtn"
                });
            }
            return temp;
        }

        /// <summary>
        /// Handles a switch to another zone and loads that zone's animation data into the view.
        /// </summary>
        protected override void UIControlZoneChange(ZoneData obj)
        {
            // Publishes the pending edits of the old zone before the base switches zones. This is
            // skipped when the zone is unchanged or when no zone has been chosen yet (None).
            if (CurrentZone != obj.LightingZone && CurrentZone != AccessoryMouseLightingConsts.Zone.None)
            {
                SubmitCurrentSetting();
            }
            // The base handler runs first, so CurrentZone and CurrentLightingObj below are the
            // values it leaves for the new zone.
            base.UIControlZoneChange(obj);
            try
            {
                // Any failure here, for example Data holding another mode's type, falls through to
                // the catch block. That block builds the default data for every zone and uses the
                // entry for CurrentZone and MyMode.
                CurrentEffectDataSet = (MouseAnimationModeData)CurrentLightingObj.Data;
            }
            catch (Exception)
            {
                var data = MouseLightingHelper.InitializeAllMouseData();
                CurrentEffectDataSet = (MouseAnimationModeData)data[CurrentZone].LightingPartDataSets[MyMode].Data;
            }
            _currentEffectIndex = CurrentEffectDataSet.Effect;
            // A negative stored Effect leaves the view untouched. Otherwise _effectComboInit is
            // raised around setting the combo's index, so that EffectChange, if the selection
            // change invokes it, skips its own submit.
            if (CurrentEffectDataSet.Effect >= 0)
            {
                _effectComboInit = true;
                SetCurrentEffect(_currentEffectIndex);
                (EffectComboBox as ComboBoxMenuItem).MenuSelectedIndex = _currentEffectIndex;
                _effectComboInit = false;
            }
            ResumeVisibilityBasicValue();
        }

        /// <summary>
        /// After the base switches the picker, this refreshes the picker value and copies the
        /// base's HPA_AdvColorUsage into the static field.
        /// </summary>
        protected override void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            base.ColorPickerSelChanged(obj);
            UpdateColorPickerValue();
            HPA_AdvColorUsageInAccessoryMouseLighting = HPA_AdvColorUsage;
        }
        /// <summary>
        /// Reads CurrentEffect, so callers set _currentEffectIndex before calling. It first resets
        /// the visibility flags to the animation defaults and shows the theme row only when the
        /// scheme is Themes. It then syncs the scheme, theme and slot controls and selects slot 0.
        /// </summary>
        protected virtual void SetCurrentEffect(int index)
        {
            SchemePickerVisible = true;
            SchemeButtonsVisible = true;
            ThemeButtonsVisible = false;
            OtherSettingVisible = true;
            SizeSettingVisible = false;
            DirectionSettingVisible = false;
            AddDelColorButtonsVisible = true;

            if (CurrentEffect.Scheme == KeyboardLightingConsts.KbColorScheme.Themes)
            {
                ThemeButtonsVisible = true;
            }
            UpdateSchemeChecked();
            UpdateThemeChecked();
            UpdateSelectedEditColor(0);

            // Speed's setter writes the value back into CurrentEffect and calls
            // SubmitCurrentSetting, so this line also publishes the current data.
            Speed = CurrentEffect.Speed;

            HPA_SelectedEffect = CurrentEffect.Effect;
            HPA_SelectedSpeed = Speed;
            HPA_SelectedTheme = CurrentEffect.Themes;
        }
        /// <summary>
        /// Unchecks both scheme buttons and then checks the one at the position given by the
        /// numeric value of CurrentEffect.Scheme.
        /// </summary>
        private void UpdateSchemeChecked()
        {
            foreach (var item in SchemeButtonCollection)
            {
                (item as MenuItem).MenuChecked = false;
            }
            SchemeButtonCollection[(int)CurrentEffect.Scheme].MenuChecked = true;
        }

        private void UpdateThemeChecked()
        {
            // The rainbow theme is offered only for ColorLoop. For the other effects a stored
            // rainbow theme is changed to Volcano before the check marks are set, so it is never
            // shown selected while hidden.
            if (CurrentEffect.Effect == AccessoryMouseLightingConsts.MouseLightingEffect.ColorLoop)
            {
                ThemeButtonCollection[0].MenuVisibility = true;
            }
            else
            {
                ThemeButtonCollection[0].MenuVisibility = false;
                if (CurrentEffect.Themes == KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW)
                {
                    CurrentEffect.Themes = KeyboardLightingConsts.KbThemes.Volcano;
                }
            }
            foreach (var item in ThemeButtonCollection)
            {
                item.MenuChecked = false;
            }
            // Checks exactly one theme button, chosen by position. Any theme other than the four
            // known values is overwritten in CurrentEffect.
            switch (CurrentEffect.Themes)
            {
                case KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW:
                    ThemeButtonCollection[0].MenuChecked = true;
                    break;
                case KeyboardLightingConsts.KbThemes.Volcano:
                    ThemeButtonCollection[1].MenuChecked = true;
                    break;
                case KeyboardLightingConsts.KbThemes.Jungle:
                    ThemeButtonCollection[2].MenuChecked = true;
                    break;
                case KeyboardLightingConsts.KbThemes.Ocean:
                    ThemeButtonCollection[3].MenuChecked = true;
                    break;
                default:
                    CurrentEffect.Themes = KeyboardLightingConsts.KbThemes.Jungle;
                    ThemeButtonCollection[1].MenuChecked = true;
                    break;
            }
        }

        /// <summary>
        /// The string comes from a theme button's MenuData, which was produced by the enum's
        /// ToString, so Enum.Parse maps it back. A string that isn't a KbThemes name makes
        /// Enum.Parse throw.
        /// </summary>
        protected void ThemesButtonClick(string themeString)
        {
            var theme = (KeyboardLightingConsts.KbThemes)Enum.Parse(typeof(KeyboardLightingConsts.KbThemes), themeString);
            ThemesButtonClick(theme);
            HPA_SelectedTheme = theme;
            HPA_SelectedEffect = CurrentEffect.Effect;
            HPA_SelectedSpeed = Speed;
        }

        /// <summary>
        /// Stores the theme and publishes at once, while the string overload updates the static
        /// selection fields afterwards.
        /// </summary>
        protected void ThemesButtonClick(KeyboardLightingConsts.KbThemes obj)
        {
            CurrentEffect.Themes = obj;
            SubmitCurrentSetting();
        }

        /// <summary>
        /// Parses the scheme name and applies it, then records in the static field whether the
        /// Custom scheme was picked.
        /// </summary>
        protected void SchemeButtonClick(string schemeString)
        {
            var scheme = (KeyboardLightingConsts.KbColorScheme)Enum.Parse(typeof(KeyboardLightingConsts.KbColorScheme), schemeString);
            SchemeButtonClick(scheme);
            HPA_CustomColorUsage = scheme == KeyboardLightingConsts.KbColorScheme.Custom ? true : false;
        }

        /// <summary>
        /// Shows the theme row only for the Themes scheme, stores the scheme in CurrentEffect and
        /// publishes.
        /// </summary>
        protected void SchemeButtonClick(KeyboardLightingConsts.KbColorScheme obj)
        {
            ThemeButtonsVisible = obj == KeyboardLightingConsts.KbColorScheme.Themes ? true : false;
            CurrentEffect.Scheme = obj;
            SubmitCurrentSetting();
        }

        /// <summary>
        /// Records the combo index before calling SetCurrentEffect, because SetCurrentEffect reads
        /// CurrentEffect through that index. Its own submit is skipped while UIControlZoneChange is
        /// syncing the combo (_effectComboInit).
        /// </summary>
        protected virtual void EffectChange(ComboBoxMenuItem obj)
        {
            _currentEffectIndex = obj.MenuSelectedIndex;
            SetCurrentEffect(obj.MenuSelectedIndex);
            if (_effectComboInit)
            {
                return;
            }
            SubmitCurrentSetting();
        }

        /// <summary>
        /// Turns the one-based slot label into a zero-based index: "2" becomes 1, which selects the
        /// second slot.
        /// </summary>
        protected void OnAniAddDeleteBtnChecked(string obj)
        {
            int index = int.Parse(obj.ToString());
            index--;
            ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction.Select, index);
        }

        /// <summary>
        /// Same one-based to zero-based conversion as above. A label of "3" removes ColorArray[2].
        /// </summary>
        protected void OnAniDeleteClick(string obj)
        {
            int index = int.Parse(obj.ToString());
            index--;
            ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction.Delete, index);
        }

        /// <summary>
        /// Adding takes no index; the new color is always appended at the end.
        /// </summary>
        protected void OnAniAddColorClick(string obj)
        {
            ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction.Add);
        }

        /// <summary>
        /// Add appends red and selects the new last slot. Delete removes the given color and
        /// selects whatever is now last; with colors [A,B,C], deleting index 0 leaves [B,C] and
        /// selects slot 1. Both publish. Select only moves the delete button and the edit target,
        /// and publishes nothing.
        /// </summary>
        protected void ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction act, int index = -1)
        {
            switch (act)
            {
                case ChassisLightingConsts.PhaseButtonAction.Add:
                    CurrentEffect.ColorArray.Add("#FF0000");
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                    SubmitCurrentSetting();
                    break;
                case ChassisLightingConsts.PhaseButtonAction.Delete:
                    CurrentEffect.ColorArray.RemoveAt(index);
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                    SubmitCurrentSetting();
                    break;
                case ChassisLightingConsts.PhaseButtonAction.Select:
                    UpdateDeleteBtnVisibility((KBLightingAniMenuItem)AddDelColorButtonCollection[index], index);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Choosing a color from this picker replaces the whole color list with that single color
        /// and publishes it.
        /// </summary>
        protected override void ColorPickerItemButtonClick(string obj)
        {
            CurrentEffect.ColorArray.Clear();
            CurrentEffect.ColorArray.Add(obj);
            SubmitCurrentSetting();
        }

        /// <summary>
        /// The base updates HueThumbColor. Its brush is put on the selected slot, and the slot's
        /// string form is written to ColorArray at selectedZoneItemIndex before publishing.
        /// </summary>
        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnBrightValueChanged(obj);
            selectedZoneItem.MenuBackgroundBrush = HueThumbColor;
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            SubmitCurrentSetting();
        }

        /// <summary>
        /// Same write-back as the brightness handler: the slot brush and
        /// ColorArray[selectedZoneItemIndex] are updated, then the data is published.
        /// </summary>
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnHueValueChanged(obj);
            selectedZoneItem.MenuBackgroundBrush = HueThumbColor;
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            SubmitCurrentSetting();
        }

        /// <summary>
        /// Publishes the current zone's animation data. This is the only place that sends data out
        /// of this class.
        /// </summary>
        protected void SubmitCurrentSetting()
        {
            // Stores the active index and effect back into the data set before it is copied, so
            // the published Effect names the effect being edited.
            CurrentEffectDataSet.Effect = _currentEffectIndex;
            CurrentEffectDataSet.EffectList[_currentEffectIndex] = CurrentEffect;
            // The list is copied into a new List, so later additions or removals in EffectList do
            // not change the published list. The AnimationLightingInfo objects themselves are
            // still shared.
            var newData = new MouseAnimationModeData()
            {
                Effect = this.CurrentEffectDataSet.Effect,
                EffectList = new List<AnimationLightingInfo>(this.CurrentEffectDataSet.EffectList)
            };
            OmenPubSubEventBase<AccessoryMouseLightingEvents<BaseLightingObject>, BaseLightingObject>.Instance.Publish(
                new BaseLightingObject
                {
                    LightingZone = CurrentZone,
                    Mode = this.MyMode,
                    Data = newData
                });

            // Each publish refreshes the static selection fields from the current effect, the base
            // flag and Speed.
            HPA_SelectedEffect = CurrentEffect.Effect;
            HPA_AdvColorUsageInAccessoryMouseLighting = HPA_AdvColorUsage;
            HPA_SelectedSpeed = Speed;
        }

        /// <summary>
        /// These static fields are shared by all instances of this class. Handlers overwrite them
        /// on each selection and submit, and the class itself never reads them back.
        /// </summary>
        public static bool HPA_CustomColorUsage;

        public static bool HPA_AdvColorUsageInAccessoryMouseLighting;

        public static KeyboardLightingConsts.LedRunSpeed? HPA_SelectedSpeed;

        public static AccessoryMouseLightingConsts.MouseLightingEffect? HPA_SelectedEffect;

        public static KeyboardLightingConsts.KbThemes? HPA_SelectedTheme;
        /// <summary>
        /// Applies a swatch to the selected slot. The brush's ToString result is stored, so the
        /// color string is normalised: "#FF0000" is converted and stored as "#FFFF0000".
        /// </summary>
        protected void ColorButtonClick(string obj)
        {
            SolidColorBrush brush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            selectedZoneItem.MenuBackgroundBrush = brush;
            UpdateColorPickerValue(brush.ToString());
            CurrentEffect.ColorArray[selectedZoneItemIndex] = selectedZoneItem.MenuBackgroundBrush.ToString();
            SubmitCurrentSetting();
        }

        /// <summary>
        /// Sets up the four slots for the current ColorArray. With 2 colors, slots 0 and 1 show
        /// their colors, slot 2 stays enabled but is hidden, and slot 3 is hidden and disabled. The
        /// slot at selectedIdx is then checked and becomes the edit target.
        /// </summary>
        protected void UpdateSelectedEditColor(int selectedIdx)
        {
            for (int i = 0; i < AddDelColorButtonCollection.Count; i++)
            {
                var item = (KBLightingAniMenuItem)AddDelColorButtonCollection[i];
                item.MenuEnabled = true;
                item.MenuVisibility = true;
                // Only slots that hold a color get their background brush updated; later slots
                // keep whatever brush they had.
                if (i < CurrentEffect.ColorArray.Count)
                {
                    (item as SelectedZoneMenuItem).MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(CurrentEffect.ColorArray[i]);
                }
                else if (i == CurrentEffect.ColorArray.Count)
                {
                    item.MenuVisibility = false;
                }
                else
                {
                    item.MenuVisibility = false;
                    item.MenuEnabled = false;
                }
                if (i == selectedIdx)
                {
                    item.MenuChecked = true;
                    UpdateDeleteBtnVisibility(item, i);
                }
            }
        }

        /// <summary>
        /// Makes the given slot the edit target by recording the item and its index for the color
        /// handlers. It then recomputes the delete button on every slot.
        /// </summary>
        protected void UpdateDeleteBtnVisibility(KBLightingAniMenuItem selectedItem, int index)
        {
            selectedZoneItem = selectedItem;
            selectedZoneItemIndex = index;
            foreach (var item in AddDelColorButtonCollection)
            {
                (item as KBLightingAniMenuItem).MenuDeleteBtnVisibility = false;

                // Only the selected slot can show a delete button, and only when more than one
                // color exists, so at least one color always remains.
                if (item == selectedItem && CurrentEffect.ColorArray.Count > 1)
                {
                    (item as KBLightingAniMenuItem).MenuDeleteBtnVisibility = true;
                }
                // Custom ColorLoop needs a stricter limit: with fewer than 3 colors the delete
                // button is hidden again, so that combination always keeps at least two colors.
                if (CurrentEffect.Scheme == KeyboardLightingConsts.KbColorScheme.Custom &&
                    CurrentEffect.Effect == AccessoryMouseLightingConsts.MouseLightingEffect.ColorLoop && item == selectedItem &&
                    CurrentEffect.ColorArray.Count < 3)
                {
                    (item as KBLightingAniMenuItem).MenuDeleteBtnVisibility = false;
                }
            }
            // Refreshes the color picker once the new edit target is set.
            UpdateColorPickerValue();
        }

        /// <summary>
        /// Valid only after a zone has been loaded and _currentEffectIndex is non-negative. Every
        /// handler that edits colors, themes, schemes or speed goes through this entry.
        /// </summary>
        protected AnimationLightingInfo CurrentEffect => CurrentEffectDataSet.EffectList[_currentEffectIndex];

        public string EffectMenuLabel
        {
            get { return _effectMenuLabel; }
            set { SetProperty(ref _effectMenuLabel, value); }
        }

        public IMenuItem EffectComboBox
        {
            get => _effectComboBox;
            set => SetProperty(ref _effectComboBox, value);
        }

        public string EffectDescription
        {
            get => _effectDescription;
            set => SetProperty(ref _effectDescription, value);
        }

        public string PreviewMenuLabel
        {
            get { return _previewMenuLabel; }
            set { SetProperty(ref _previewMenuLabel, value); }
        }

        public ImageSource PreviewImgSource
        {
            get { return _previewImgSource; }
            set { SetProperty(ref _previewImgSource, value); }
        }

        private bool _schemePickerVisible;
        /// <summary>
        /// The visibility flags below are all set by SetCurrentEffect and SchemeButtonClick.
        /// </summary>
        public bool SchemePickerVisible
        {
            get => _schemePickerVisible;
            set => SetProperty(ref _schemePickerVisible, value);
        }

        private ObservableCollection<IMenuItem> _schemeButtonCollection;
        public ObservableCollection<IMenuItem> SchemeButtonCollection
        {
            get => _schemeButtonCollection;
            set => SetProperty(ref _schemeButtonCollection, value);
        }

        private ObservableCollection<IMenuItem> _themeButtonCollection;
        public ObservableCollection<IMenuItem> ThemeButtonCollection
        {
            get => _themeButtonCollection;
            set => SetProperty(ref _themeButtonCollection, value);
        }

        private bool _schemeButtonsVisible;
        public bool SchemeButtonsVisible
        {
            get => _schemeButtonsVisible;
            set => SetProperty(ref _schemeButtonsVisible, value);
        }

        private bool _themeButtonsVisible;
        public bool ThemeButtonsVisible
        {
            get => _themeButtonsVisible;
            set => SetProperty(ref _themeButtonsVisible, value);
        }

        private bool _sizeSettingVisible;
        public bool SizeSettingVisible
        {
            get => _sizeSettingVisible;
            set => SetProperty(ref _sizeSettingVisible, value);
        }

        private bool _otherSettingVisible;
        public bool OtherSettingVisible
        {
            get => _otherSettingVisible;
            set => SetProperty(ref _otherSettingVisible, value);
        }

        private bool _directionSettingVisible;
        public bool DirectionSettingVisible
        {
            get => _directionSettingVisible;
            set => SetProperty(ref _directionSettingVisible, value);
        }

        private bool _addDelColorButtonsVisible;
        public bool AddDelColorButtonsVisible
        {
            get => _addDelColorButtonsVisible;
            set => SetProperty(ref _addDelColorButtonsVisible, value);
        }

        private KeyboardLightingConsts.LedRunSpeed _speed;
        public KeyboardLightingConsts.LedRunSpeed Speed
        {
            get => _speed;
            // Any assignment that reaches a non-null CurrentEffect also updates the effect's speed
            // and publishes. This includes the programmatic assignment in SetCurrentEffect.
            set
            {
                SetProperty(ref _speed, value);
                if (CurrentEffect != null)
                {
                    CurrentEffect.Speed = value;
                    SubmitCurrentSetting();
                }
            }
        }

        private string _speedMenuLabel;
        public string SpeedMenuLabel
        {
            get { return _speedMenuLabel; }
            set { SetProperty(ref _speedMenuLabel, value); }
        }

        private string _fastMenuLabel;
        public string FastMenuLabel
        {
            get { return _fastMenuLabel; }
            set { SetProperty(ref _fastMenuLabel, value); }
        }

        private string _mediumMenuLabel;
        public string MediumMenuLabel
        {
            get { return _mediumMenuLabel; }
            set { SetProperty(ref _mediumMenuLabel, value); }
        }

        private string _slowMenuLabel;
        public string SlowMenuLabel
        {
            get { return _slowMenuLabel; }
            set { SetProperty(ref _slowMenuLabel, value); }
        }

        private string _sizeMenuLabel;
        public string SizeMenuLabel
        {
            get { return _sizeMenuLabel; }
            set { SetProperty(ref _sizeMenuLabel, value); }
        }

        private string _smallMenuLabel;
        public string SmallMenuLabel
        {
            get { return _smallMenuLabel; }
            set { SetProperty(ref _smallMenuLabel, value); }
        }

        private string _bigMenuLabel;
        public string BigMenuLabel
        {
            get { return _bigMenuLabel; }
            set { SetProperty(ref _bigMenuLabel, value); }
        }

        #region Private Field
        private ObservableCollection<IMenuItem> _addDelColorButtonCollection;
        /// <summary>
        /// True only while UIControlZoneChange is setting the effect combo's index; EffectChange
        /// checks it to skip its submit.
        /// </summary>
        private bool _effectComboInit = false;

        #endregion

        /// <summary>
        /// The four color slots built by GetAniAddDelColorButtonCollection. The handlers cast each
        /// item to KBLightingAniMenuItem and index it by zero-based slot number.
        /// </summary>
        public ObservableCollection<IMenuItem> AddDelColorButtonCollection
        {
            get => _addDelColorButtonCollection;
            set => SetProperty(ref _addDelColorButtonCollection, value);
        }
    }
}
