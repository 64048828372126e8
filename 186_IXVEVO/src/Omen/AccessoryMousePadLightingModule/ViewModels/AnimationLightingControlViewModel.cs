/*
 * Drives the animation lighting page for the mouse pad. It builds the effect combo box and the
 * scheme, theme, direction, speed and colour-slot controls, and keeps a per-effect working copy
 * (effectInfos and CurrentEffect) in step with the model's cached settings for the selected zone.
 * Each user action updates CurrentEffect first, then writes the same value into the cached entry
 * for _model.SelectedZone at _currentEffectIndex, then publishes. The private publish helpers do
 * nothing while the control is hidden. UpdateSettings copies applied or cached settings into the
 * working copy and replays EffectChange to refresh every control. The sliders, colour slots and
 * RGB text box share two flags that stop slider updates made by code from writing back into the
 * cache.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Events;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Visibility = System.Windows.Visibility;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using Prism.Commands;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.ViewModels
{
    /// <summary>
    /// Implements IBaseSubViewModel. effectInfos, CurrentEffect, _currentEffectIndex and the
    /// colour-picker properties are inherited from KBLightingAniBaseViewModelV2, since this class
    /// does not declare them.
    /// </summary>
    public class AnimationLightingControlViewModel : KBLightingAniBaseViewModelV2, IBaseSubViewModel
    {
        /// <summary>
        /// Holds the applied and cached settings dictionaries keyed by LedZone, plus SelectedZone.
        /// Apart from the constructor adding one entry per zone, this class only reads the applied
        /// side and writes to the cached side.
        /// </summary>
        private IAccessoryMousePadLightingControlModel _model;

        /// <summary>
        /// Builds the effect, scheme, theme, direction and colour-slot controls, gives every zone an
        /// applied and a cached entry, then loads the user's settings (factory settings when the
        /// registry has none). Scheme and theme buttons follow the positions that
        /// UpdateCurrentSchemeSetting and UpdateCurrentThemeSetting check.
        /// </summary>
        public AnimationLightingControlViewModel(IAnalyticsService analyticsService, IAccessoryMousePadLightingControlModel model) : base(analyticsService)
        {
            _model = model;
            // Starts at the first effect; EffectChange later replaces this with the combo box's
            // selected position.
            _currentEffectIndex = 0;
            effectInfos = new List<KBLightingAniEffectInfo>();
            var effectNames = new Dictionary<AnimationEffectType, string>
            {
                { AnimationEffectType.ColorLoop, Properties.Resources.Text_ColorLoop },
                { AnimationEffectType.Breathing, Properties.Resources.Text_Breathing },
                { AnimationEffectType.Blinking, Properties.Resources.Text_Blinking },
                { AnimationEffectType.Wave, Properties.Resources.Text_Wave },
            };
            var effectItems = new System.Collections.ObjectModel.ObservableCollection<IMenuItem>();
            // Menu position i and effectInfos[i].Effect use the same index. The combo box's
            // selected index, _currentEffectIndex and the effect-info index therefore all name the
            // same effect.
            for (int i = 0; i < Consts.AnimationEffectList.Length; i++)
            {
                effectItems.Add(new MenuItem { MenuName = effectNames[Consts.AnimationEffectList[i]], MenuData = Consts.AnimationEffectList[i].ToString() });
                // Colour lists start empty; UpdateSettings fills them from the loaded settings
                // before any colour is read.
                effectInfos.Add(new KBLightingAniEffectInfo { Effect = i, ColorArray = new List<SolidColorBrush>() });
            }
            // A selection change calls EffectChange with this item, whose MenuSelectedIndex is the
            // newly chosen position.
            EffectComboBox = new ComboBoxMenuItem
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(EffectChange),
                MenuItemsSource = effectItems
            };

            // MenuData holds the KbColorScheme member name that SchemeButtonClick turns back into
            // the enum with Enum.Parse.
            SchemeButtonCollection = new System.Collections.ObjectModel.ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem { MenuName = Properties.Resources.Text_Themes, MenuCommand = SchemeButtonCommand, MenuData = KeyboardLightingConsts.KbColorScheme.Themes.ToString(), MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style, MenuGroupName = "MousePadColorScheme" },
                new KBLightingMenuItem { MenuName = Properties.Resources.Text_Custom, MenuCommand = SchemeButtonCommand, MenuData = KeyboardLightingConsts.KbColorScheme.Custom.ToString(), MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style, MenuGroupName = "MousePadColorScheme" },
            };
            // nameof gives the exact member names that ThemesMenuClick parses. Only position 0
            // (Spectrum) has its visibility switched per effect, in EffectChange.
            ThemeButtonCollection = new System.Collections.ObjectModel.ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem { MenuName = Properties.Resources.Text_Spectrum, MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png", MenuCommand = ThemesMenuCommand, MenuData = nameof(KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW), MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style, MenuGroupName = "MousePadTheme" },
                new KBLightingMenuItem { MenuName = Properties.Resources.Text_Volcano, MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png", MenuCommand = ThemesMenuCommand, MenuData = nameof(KeyboardLightingConsts.KbThemes.Volcano), MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style, MenuGroupName = "MousePadTheme" },
                new KBLightingMenuItem { MenuName = Properties.Resources.Text_Jungle, MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png", MenuCommand = ThemesMenuCommand, MenuData = nameof(KeyboardLightingConsts.KbThemes.Jungle), MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style, MenuGroupName = "MousePadTheme" },
                new KBLightingMenuItem { MenuName = Properties.Resources.Text_Ocean, MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png", MenuCommand = ThemesMenuCommand, MenuData = nameof(KeyboardLightingConsts.KbThemes.Ocean), MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style, MenuGroupName = "MousePadTheme" },
            };

            SpeedMenuLabel = Properties.Resources.Text_Speed;
            SlowMenuLabel = Properties.Resources.Text_Slow;
            MediumMenuLabel = Properties.Resources.Text_Medium;
            FastMenuLabel = Properties.Resources.Text_Fast;

            // The pad only turns its wave one way or the other; MenuData is the enum name that
            // UpdateCurrentDirectionSetting compares.
            DirectionMenuLabel = Properties.Resources.Text_Direction;
            DirectionButtonCollection = new System.Collections.ObjectModel.ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem { MenuImage = Consts.ClockwiseUncheckedImage, MenuImagePressed = Consts.ClockwiseCheckedImage, MenuCommand = DirectionMenuCommand, MenuData = KeyboardLightingConsts.Directions.DIRECTION_CLOCKWISE.ToString(), MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style, MenuGroupName = "MousePadAniDirection" },
                new KBLightingMenuItem { MenuImage = Consts.CounterClockwiseUncheckedImage, MenuImagePressed = Consts.CounterClockwiseCheckedImage, MenuCommand = DirectionMenuCommand, MenuData = KeyboardLightingConsts.Directions.DIRECTION_COUNTER_CLOCKWISE.ToString(), MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style, MenuGroupName = "MousePadAniDirection" },
            };

            // Four slots, as the pad takes at most four colours; MenuData is the 1-based slot
            // number the add/delete/select handlers parse.
            AddDelColorButtonCollection = new System.Collections.ObjectModel.ObservableCollection<IMenuItem>();
            for (int i = 1; i <= 4; i++)
            {
                // All three commands receive MenuData, and the handlers subtract one. For example,
                // slot "3" selects or deletes ColorArray index 2. Only slot 1 starts visible.
                AddDelColorButtonCollection.Add(new KBLightingAniMenuItem
                {
                    MenuName = i.ToString(),
                    MenuData = i.ToString(),
                    MenuCommand = AddDelColorButtonSelectCommand,
                    MenuAddCommand = AddColorButtonCommand,
                    MenuDeleteCommand = DelColorButtonCommand,
                    MenuVisibility = i == 1,
                    MenuEnabled = false,
                    MenuGroupName = "MousePadAniAddDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                });
            }

            this.ColorPickerBasicColorLabel = Properties.Resources.Text_Color;
            // Both picker-mode buttons share one command; BasicAdvancedButtonClick tells them
            // apart by the ColorPicker name it is passed.
            this.ColorPickerBasicBtn = Models.Utilities.GetColorPickerBasicBtn(BasicAdvancedButtonCommand);
            this.ColorPickerAdvancedBtn = Models.Utilities.GetColorPickerAdvancedBtn(BasicAdvancedButtonCommand);
            // Palette swatches go through AnimationBasicColorClick. That refreshes the advanced
            // picker, which also writes the colour into the selected slot and the cache.
            this.ColorButtonCollection = Models.Utilities.GetColorButtonCollection(AnimationBasicColorCommand);
            BasicBorderHeight = Consts.AnimationBasicBorderHeight;
            BorderWidth = Consts.AnimationAdvancedBorderWidth;
            BorderHeight = Consts.AnimationAdvancedBorderHeight;
            LabelHue = Properties.Resources.Text_Color;
            LabelBright = Properties.Resources.Text_Intensity;
            HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            GridWidth = 1200;
            GridHeight = 240;
            // Starts in basic mode. SetVisibilityBasic also checks the basic button, hides the RGB
            // text box, and creates RGBColorInput on first access.
            SetVisibilityBasic(Visibility.Visible);

            // Both dictionaries must be filled before InitUserSettings, which indexes them by the
            // selected zone.
            foreach (var item in Consts.ZoneList)
            {
                // Dictionary.Add throws on a duplicate key, so this requires that the model's
                // dictionaries hold no entry yet for any zone in Consts.ZoneList.
                _model.GetAppliedSettings<AnimationLightingSettings>().Add(item, new AnimationLightingSettings());
                _model.GetCachedSettings<AnimationLightingSettings>().Add(item, new AnimationLightingSettings());
            }
            // With true, the registry is tried first and factory settings are the fallback; the
            // cached values are then shown.
            InitUserSettings(true);
        }

        private bool _isControlVisible;
        /// <summary>Whether this control is currently visible</summary>
        public bool IsControlVisible
        {
            get
            {
                return _isControlVisible;
            }
            // Every assignment of true reloads the cached settings into the controls without
            // reading the registry. Lighting data is published here only on a hidden-to-visible
            // change. Assigning false only updates the field and raises the change.
            set
            {
                // Captured before SetProperty overwrites the field, so a false-to-true transition
                // can be detected below.
                bool oldValue = _isControlVisible;
                SetProperty(ref _isControlVisible, value);
                if (value)
                {
                    // Runs after the field is already true, so the publishes inside EffectChange
                    // are no longer skipped here.
                    InitUserSettings(false);
                    if (!oldValue)
                    {
                        PublishLightingData();
                    }
                }
            }
        }

        /// <summary>Invoked when the selected LED zone is changed. Sets and publishes the LED state for the zone.</summary>
        /// <param name="zone">The zone whose state is set</param>
        public void SetSelectedZone(LedZone zone)
        {
            // UpdateSettings reads _model.SelectedZone, not the zone argument, so the model's
            // selected zone must already be the new zone. When that zone's cached mode is not
            // Animation, the controls keep their previous values.
            if (_model.GetCachedSettings<MainSettings>()[zone].Mode == LightingMode.Animation)
            {
                UpdateSettings(_model.GetCachedSettings<AnimationLightingSettings>());
                // Re-evaluated because Wave is offered only when the selected zone is LedZone.Pad.
                UpdateWaveVisibility();
            }
        }

        /// <summary>Updates the LED state and publishes it.</summary>
        public void UpdateSettingsAndPreview()
        {
            // Loads the applied values into the working copy. PublishLightingData still sends the
            // cached settings of the selected zone, and the refresh inside UpdateSettings writes
            // the current effect index and colour list back into the cache.
            UpdateSettings(_model.GetAppliedSettings<AnimationLightingSettings>());
            PublishLightingData();
        }

        /// <summary>Checks whether the applied and currently cached settings match for this subcontrol.</summary>
        /// <returns>True if the sub-settings match, otherwise false.</returns>
        public bool CompareAppliedAndCachedSettings()
        {
            // Only the selected zone is compared; differences in other zones do not affect the
            // result.
            return _model.CompareSettings(_model.GetAppliedSettings<AnimationLightingSettings>()[_model.SelectedZone], _model.GetCachedSettings<AnimationLightingSettings>()[_model.SelectedZone]);
        }

        /// <summary>Checks whether the applied and current factory settings match for this subcontrol.</summary>
        /// <returns>True if the sub-settings match, otherwise false.</returns>
        public bool CompareAppliedAndFactorySettings()
        {
            // The same factory object is the reference for every zone.
            return _model.CompareSettings(_model.GetAppliedSettings<AnimationLightingSettings>()[_model.SelectedZone], Consts.AnimationLightingFactorySettings);
        }

        private int _gridWidth;
        public virtual int GridWidth
        {
            get { return _gridWidth; }
            set
            {
                SetProperty(ref _gridWidth, value);
            }
        }
        private int _gridHeight;
        public virtual int GridHeight
        {
            get { return _gridHeight; }
            set
            {
                SetProperty(ref _gridHeight, value);
            }
        }

        /// <summary>
        /// Reached from the combo box or directly from UpdateSettings. The hardware restart is
        /// awaited only after all controls are refreshed and the data is published.
        /// </summary>
        protected override async void EffectChange(ComboBoxMenuItem param)
        {
            // Set first, because the cache writes below and in the Speed setter index EffectInfos
            // by this value.
            _currentEffectIndex = param.MenuSelectedIndex;
            AnimationEffectType newEffectIndex = Consts.AnimationEffectList[param.MenuSelectedIndex];
            // Only ColorLoop and Wave offer the Spectrum theme; Breathing and Blinking hide that
            // button.
            var themeIsVisible = newEffectIndex == AnimationEffectType.ColorLoop || newEffectIndex == AnimationEffectType.Wave;

            ThemeButtonCollection[0].MenuVisibility = themeIsVisible;
            UpdateCurrentSchemeSetting();
            UpdateCurrentThemeSetting();
            // Assigning through the property also writes the speed back into the cache and
            // publishes.
            Speed = CurrentEffect.Speed;
            UpdateCurrentDirectionSetting();
            UpdateBasicAdvancedColor();
            // Hides the delete button of slot 1 for every effect, and of slot 2 for ColorLoop and
            // Wave, so those effects keep at least two colours.
            MyUpdateDeleteBtnVisibility();

            // Stores the selection so reloading this zone reopens the same effect.
            _model.GetCachedSettings<AnimationLightingSettings>()[_model.SelectedZone].CurrentEffectIndex = param.MenuSelectedIndex;

            PublishLightingData();
            PublishCommonButtonData();
            // Restarts the effect on every zone, not only the selected one.
            await DeviceLightingHelper.RestartLightingEffect(LedZone.All);
        }

        private DelegateCommand<string> _schemeButtonCommand;
        public DelegateCommand<string> SchemeButtonCommand
        {
            get { return _schemeButtonCommand ?? (_schemeButtonCommand = new DelegateCommand<string>(SchemeButtonClick)); }
        }

        private void SchemeButtonClick(string param)
        {
            // param is the button's MenuData; a name not in KbColorScheme makes Enum.Parse throw.
            var colorScheme = (KeyboardLightingConsts.KbColorScheme)Enum.Parse(typeof(KeyboardLightingConsts.KbColorScheme), param);
            CurrentEffect.Scheme = colorScheme;
            // Choosing Themes shows the theme buttons and hides the RGB text box; Custom hides the
            // theme buttons.
            UpdateThemeVisibility();
            _model.GetCachedSettings<AnimationLightingSettings>()[_model.SelectedZone].EffectInfos[_currentEffectIndex].Scheme = colorScheme;

            PublishLightingData();
            PublishCommonButtonData();
        }

        private DelegateCommand<string> _themesMenuCommand;
        private DelegateCommand<string> ThemesMenuCommand
        {
            get { return _themesMenuCommand ?? (_themesMenuCommand = new DelegateCommand<string>(ThemesMenuClick)); }
        }

        private void ThemesMenuClick(string param)
        {
            KeyboardLightingConsts.KbThemes theme = (KeyboardLightingConsts.KbThemes)Enum.Parse(typeof(KeyboardLightingConsts.KbThemes), param);
            // Themes are stored per effect, so switching effects brings back each effect's own
            // theme.
            CurrentEffect.Themes = theme;
            _model.GetCachedSettings<AnimationLightingSettings>()[_model.SelectedZone].EffectInfos[_currentEffectIndex].Themes = theme;

            PublishLightingData();
            PublishCommonButtonData();
        }

        private DelegateCommand<string> _addDelColorButtonSelectCommand;
        private DelegateCommand<string> AddDelColorButtonSelectCommand
        {
            get { return _addDelColorButtonSelectCommand ?? (_addDelColorButtonSelectCommand = new DelegateCommand<string>(AddDelColorButtonSelect)); }
        }

        private void AddDelColorButtonSelect(string param)
        {
            // Turns the 1-based slot number into a ColorArray index, e.g. "2" becomes 1. A
            // non-numeric value throws FormatException.
            int intParam = int.Parse(param.ToString()) - 1;
            SetColorPickerEditColor(ChassisLightingConsts.PhaseButtonAction.Select, intParam);
        }

        private DelegateCommand<string> _addColorButtonCommand;
        private DelegateCommand<string> AddColorButtonCommand
        {
            get { return _addColorButtonCommand ?? (_addColorButtonCommand = new DelegateCommand<string>(AddColorButtonClick)); }
        }

        private void AddColorButtonClick(string param)
        {
            // The slot number is ignored; a new colour is always appended after the last one.
            SetColorPickerEditColor(ChassisLightingConsts.PhaseButtonAction.Add);
        }

        private DelegateCommand<string> _delColorButtonCommand;
        private DelegateCommand<string> DelColorButtonCommand
        {
            get { return _delColorButtonCommand ?? (_delColorButtonCommand = new DelegateCommand<string>(DelColorButtonClick)); }
        }

        private void DelColorButtonClick(string param)
        {
            // For example, slot "3" removes ColorArray[2], and later colours move down one
            // position.
            int intParam = int.Parse(param.ToString()) - 1;
            SetColorPickerEditColor(ChassisLightingConsts.PhaseButtonAction.Delete, intParam);
        }

        private DelegateCommand<string> _basicAdvancedButtonCommand;
        private DelegateCommand<string> BasicAdvancedButtonCommand
        {
            get { return _basicAdvancedButtonCommand ?? (_basicAdvancedButtonCommand = new DelegateCommand<string>(BasicAdvancedButtonClick)); }
        }

        private void BasicAdvancedButtonClick(string param)
        {
            KeyboardLightingConsts.ColorPicker kbColorPickerselection = (KeyboardLightingConsts.ColorPicker)Enum.Parse(typeof(KeyboardLightingConsts.ColorPicker), param);
            bool showBasic = kbColorPickerselection == KeyboardLightingConsts.ColorPicker.Basic;

            // Any value other than Basic collapses the basic palette and shows the advanced picker
            // and RGB box.
            SetVisibilityBasic(showBasic ? Visibility.Visible : Visibility.Collapsed);

            if (kbColorPickerselection == KeyboardLightingConsts.ColorPicker.Advanced)
            {
                // The advanced layout uses a shorter separator; 208 matches what InitUserSettings
                // sets for basic mode.
                SeparatorHeight = 108;
            }
            else
            {
                SeparatorHeight = 208;
            }
        }

        private DelegateCommand<string> _animationBasicColorCommand;
        private DelegateCommand<string> AnimationBasicColorCommand
        {
            get { return _animationBasicColorCommand ?? (_animationBasicColorCommand = new DelegateCommand<string>(AnimationBasicColorClick)); }
        }

        private void AnimationBasicColorClick(string param)
        {
            // updateBasicColor is left false, so only the advanced picker, the selected slot and
            // the cache change.
            UpdateColorPickers(param);
        }

        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> param)
        {
            base.OnHueValueChanged(param);
            this.LogInfo($"[MPL] OnHueValueChanged: NewValue={param.NewValue}, HueThumbColor={HueThumbColor.Color}", nameof(OnHueValueChanged));
            // In advanced mode, the basic swatch whose string equals the thumb colour is checked;
            // if none matches, none is checked.
            if (VisibilityBasic != Visibility.Visible)
            {
                UpdateAnimationBasicColor(HueThumbColor.Color.ToString());
            }
            // Whether this reaches the cache depends on the hue flag; see SetCachedColorBySlider.
            SetCachedColorBySlider(HueThumbColor, SharedLightingConsts.HSL.Hue);
        }

        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> param)
        {
            base.OnBrightValueChanged(param);
            this.LogInfo($"[MPL] OnBrightValueChanged: NewValue={param.NewValue}, BrightThumbColor={BrightThumbColor.Color}", nameof(OnBrightValueChanged));
            if (VisibilityBasic != Visibility.Visible)
            {
                UpdateAnimationBasicColor(BrightThumbColor.Color.ToString());
            }
            SetCachedColorBySlider(BrightThumbColor, SharedLightingConsts.HSL.Brightness);
        }

        KeyboardLightingConsts.LedRunSpeed _speed;
        public override KeyboardLightingConsts.LedRunSpeed Speed
        {
            get
            {
                return _speed;
            }

            set
            {
                // Every assignment, even of the same value, writes the cache and publishes,
                // because SetProperty's result is not checked. EffectChange assigns Speed, so
                // switching effect also publishes here.
                SetProperty(ref _speed, value);
                CurrentEffect.Speed = value;
                _model.GetCachedSettings<AnimationLightingSettings>()[_model.SelectedZone].EffectInfos[_currentEffectIndex].Speed = value;

                PublishLightingData();
                PublishCommonButtonData();
            }
        }

        private DelegateCommand<string> _directionMenuCommand;
        public DelegateCommand<string> DirectionMenuCommand
        {
            get { return _directionMenuCommand ?? (_directionMenuCommand = new DelegateCommand<string>(DirectionMenuClick)); }
        }

        private void DirectionMenuClick(string param)
        {
            // param is the button's MenuData, as built in the constructor from the Directions
            // enum.
            KeyboardLightingConsts.Directions colorDirection = (KeyboardLightingConsts.Directions)Enum.Parse(typeof(KeyboardLightingConsts.Directions), param);
            CurrentEffect.Direction = colorDirection;
            _model.GetCachedSettings<AnimationLightingSettings>()[_model.SelectedZone].EffectInfos[_currentEffectIndex].Direction = colorDirection;

            PublishLightingData();
            PublishCommonButtonData();
        }

        private UIElement _animationLightingContent;
        public UIElement AnimationLightingContent
        {
            get
            {
                // Created on first access; later reads return the same view instance.
                if (_animationLightingContent == null)
                {
                    _animationLightingContent = new AnimationLightingControlColorPicker();
                }

                return _animationLightingContent;
            }
        }
        /// <summary>Updates the control to display the provided settings.</summary>
        /// <param name="settings">The settings to display</param>
        private void UpdateSettings(Dictionary<LedZone, AnimationLightingSettings> settings)
        {
            // Effects are matched by index, so each settings entry needs at least as many
            // EffectInfos as effectInfos has.
            for (int i = 0; i < effectInfos.Count; i++)
            {
                effectInfos[i].Scheme = settings[_model.SelectedZone].EffectInfos[i].Scheme;
                effectInfos[i].Themes = settings[_model.SelectedZone].EffectInfos[i].Themes;
                // Copied into a new list, so adding or removing slots in the working copy leaves
                // the settings' list alone; the brushes themselves are shared.
                effectInfos[i].ColorArray = new List<SolidColorBrush>(settings[_model.SelectedZone].EffectInfos[i].ColorArray);
                effectInfos[i].Speed = settings[_model.SelectedZone].EffectInfos[i].Speed;
                effectInfos[i].Direction = settings[_model.SelectedZone].EffectInfos[i].Direction;
            }
            // Shows colour slot 0 of the current effect before the effect itself is switched.
            UpdateBasicAdvancedColor();
            // A different index is pushed into the combo box. When the index is unchanged,
            // EffectChange is called directly with a throwaway item holding that index, so the
            // controls refresh either way.
            if (((ComboBoxMenuItem)EffectComboBox).MenuSelectedIndex != settings[_model.SelectedZone].CurrentEffectIndex)
            {
                ((ComboBoxMenuItem)EffectComboBox).MenuSelectedIndex = settings[_model.SelectedZone].CurrentEffectIndex;
            }
            else
            {
                EffectChange(new ComboBoxMenuItem { MenuSelectedIndex = settings[_model.SelectedZone].CurrentEffectIndex });
            }
        }

        private void UpdateColorPickers(string colorString, bool updateBasicColor = false)
        {
            // The advanced picker always follows the colour; the basic swatches follow only when
            // updateBasicColor is true, as OnRGBColorInput passes.
            UpdateAnimationAdvancedColor(colorString);
            if (updateBasicColor)
            {
                UpdateAnimationBasicColor(colorString);
            }
        }

        private ColorInputControlViewModel _rgbColorInput;
        public ColorInputControlViewModel RGBColorInput
        {
            get
            {
                // Created lazily as a vertical input whose entered colours go to OnRGBColorInput.
                return _rgbColorInput ?? (_rgbColorInput = new ColorInputControlViewModel(OnRGBColorInput, Orientation.Vertical));
            }
            set
            {
                SetProperty(ref _rgbColorInput, value);
            }
        }

        private void OnRGBColorInput(Color color)
        {
            // Typed RGB values update both pickers, the selected slot and the cache.
            UpdateColorPickers(color.ToString(),true);
        }

        /// <summary>Updates the control to display the user's current settings, and optionally loads device state from the registry first.</summary>
        /// <param name="loadFromRegistry">True to attempt to load device state from the registry first</param>
        public void InitUserSettings(bool loadFromRegistry)
        {
            // RegLoadSettings runs only when loadFromRegistry is true. Factory settings are loaded
            // only when that call returns false.
            if (loadFromRegistry && !_model.RegLoadSettings<AnimationLightingSettings>())
            {
                _model.LoadFactorySettings<AnimationLightingSettings>();
            }

            UpdateSettings(_model.GetCachedSettings<AnimationLightingSettings>());
            UpdateWaveVisibility();

            // Layout values are reset on every call, which resets the separator to the basic-mode
            // height even if advanced mode is showing.
            OtherCanvasLeft = 743;
            SeparatorHeight = 208;
        }

        /// <summary>Publishes CommonButtonData if this control is visible</summary>
        private void PublishCommonButtonData()
        {
            if (IsControlVisible)
            {
                // Sends an empty CommonButtonData; subscribers get only the signal that something
                // changed.
                OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<CommonButtonData>, CommonButtonData>.Instance.Publish(new CommonButtonData());
            }
        }

        /// <summary>If the control is visible, publishes the cached device state.</summary> 
        private void PublishLightingData()
        {
            if (IsControlVisible)
            {
                // Publishes only the selected zone.
                PublishCachedLightingData(_model.SelectedZone);
            }
        }

        /// <summary>Publishes the cached device settings for the given zone.</summary>
        /// <param name="zone">The zone whose settings are to be published</param>
        public void PublishCachedLightingData(LedZone zone)
        {
            // Unlike the private helpers, this publishes even when the control is hidden. Settings
            // is the cached object itself, not a copy. Brightness comes from the zone's cached
            // MainSettings.
            OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<AnimationLightingData>, AnimationLightingData>.Instance.Publish(
                new AnimationLightingData()
                {
                    Brightness = _model.GetCachedSettings<MainSettings>()[zone].Brightness,
                    Zone = zone,
                    Settings = _model.GetCachedSettings<AnimationLightingSettings>()[zone]
                });
        }
        /// <summary>Publishes the applied device settings for the given zone.</summary>
        /// <param name="zone">The zone whose settings are to be published</param>
        public void PublishAppliedLightingData(LedZone zone)
        {
            // Mirrors PublishCachedLightingData but reads the applied dictionaries, without any
            // visibility check.
            OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<AnimationLightingData>, AnimationLightingData>.Instance.Publish(
                new AnimationLightingData()
                {
                    Brightness = _model.GetAppliedSettings<MainSettings>()[zone].Brightness,
                    Zone = zone,
                    Settings = _model.GetAppliedSettings<AnimationLightingSettings>()[zone]
                });
        }

        private void UpdateCurrentSchemeSetting()
        {
            for (int i = 0; i < SchemeButtonCollection.Count; i++)
            {
                // The scheme's integer value picks the button at that position; a value past the
                // last position leaves no button checked.
                SchemeButtonCollection[i].MenuChecked = (i == (int)CurrentEffect.Scheme);
            }

            UpdateThemeVisibility();
        }

        private void UpdateCurrentThemeSetting()
        {
            // Starts at 1, so a theme outside the four cases checks Volcano. For example, Jungle
            // sets 2 and checks the third button.
            int menuTag = 1;
            switch (CurrentEffect.Themes)
            {
                case KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW:
                    menuTag = 0;
                    break;

                case KeyboardLightingConsts.KbThemes.Volcano:
                    menuTag = 1;
                    break;

                case KeyboardLightingConsts.KbThemes.Jungle:
                    menuTag = 2;
                    break;

                case KeyboardLightingConsts.KbThemes.Ocean:
                    menuTag = 3;
                    break;
            }

            for (int i = 0; i < ThemeButtonCollection.Count; i++)
            {
                ThemeButtonCollection[i].MenuChecked = (i == menuTag);
            }
        }

        private void UpdateThemeVisibility()
        {
            // Themes shows the theme buttons. The RGB text box shows only in advanced mode with a
            // non-Themes scheme.
            var InGamingMode = CurrentEffect.Scheme == KeyboardLightingConsts.KbColorScheme.Themes;
            ThemeButtonsVisible = InGamingMode;
            RGBColorInput.IsRGBTextBoxVisible = VisibilityBasic != Visibility.Visible && !InGamingMode;
        }

        private void UpdateBasicAdvancedColor()
        {
            // Selects slot 0 for editing. ColorArray[0] is then read, so every effect needs at
            // least one colour or this throws.
            SelectCustomThemeAddDeleteButton(0);
            var stringColor = CurrentEffect.ColorArray[0].Color.ToString();
            UpdateAnimationAdvancedColor(stringColor);
            UpdateAnimationBasicColor(stringColor);
        }

        private void MyUpdateDeleteBtnVisibility()
        {
            ((KBLightingAniMenuItem)AddDelColorButtonCollection[0]).MenuDeleteBtnVisibility = false;
            // CurrentEffect.Effect is the list position set in the constructor. This method only
            // hides delete buttons; it never shows them.
            var animsType = Consts.AnimationEffectList[CurrentEffect.Effect];
            if (animsType == AnimationEffectType.ColorLoop || animsType == AnimationEffectType.Wave)
            {
                ((KBLightingAniMenuItem)AddDelColorButtonCollection[1]).MenuDeleteBtnVisibility = false;
            }
        }

        private void UpdateAnimationBasicColor(string stringColor)
        {
            // check color
            foreach (var item in ColorButtonCollection)
            {
                var _item = (MenuItem)(MiniColorPickerMenuItem)item;
                // Matching is exact string equality with Color.ToString's #AARRGGBB form, so a
                // swatch whose MenuData is written another way is never checked.
                _item.MenuChecked = stringColor == _item.MenuData;
            }
        }

        private void UpdateAnimationAdvancedColor(string stringColor)
        {
            // The string must parse as a colour, or the converter throws before anything is
            // updated.
            var brush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(stringColor);
            HueThumbColor = brush;
            BrightThumbColor = brush;
            RGBColorInput.UpdateRGBTextBox(brush);
            // Clears both slider flags before HueValue and BrightValue are assigned, so the next
            // slider callback of each kind skips the cache write.
            HotfixConvertRGBtoHSL();
            // Saturation goes straight into the field, unlike hue and brightness, which go through
            // their properties.
            _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(brush.Color.R, brush.Color.G, brush.Color.B, SharedLightingConsts.HSL.Saturation);
            HueValue = KBAdvColorConverter.ConvertRGBtoHSL(brush.Color.R, brush.Color.G, brush.Color.B, SharedLightingConsts.HSL.Hue);
            BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(brush.Color.R, brush.Color.G, brush.Color.B, SharedLightingConsts.HSL.Brightness);
            // Also stores the colour in the checked slot and copies the colour list into the
            // cache.
            SetCustomThemeAddDeleteButtonColor(brush);
            PublishLightingData();
            PublishCommonButtonData();
        }

        private void UpdateWaveVisibility()
        {
            bool show = _model.SelectedZone == LedZone.Pad;
            // Finds Wave's position in the effect list. The combo box items were built in the same
            // order, so that position addresses Wave's menu item. If Wave is absent, the index is
            // -1 and the indexer throws.
            int index = Consts.AnimationEffectList.OfType<AnimationEffectType>().ToList().IndexOf(AnimationEffectType.Wave);
            ((ComboBoxMenuItem)EffectComboBox).MenuItemsSource[index].MenuVisibility = show;
        }

        private void UpdateCurrentDirectionSetting()
        {
            // Direction controls show only for Wave, but the matching button is still checked for
            // other effects.
            bool show = Consts.AnimationEffectList[CurrentEffect.Effect] == AnimationEffectType.Wave;
            DirectionSettingVisible = show;
            foreach (var item in DirectionButtonCollection)
            {
                var DataEqualsDirection = item.MenuData.Equals(CurrentEffect.Direction.ToString());
                item.MenuChecked = DataEqualsDirection;
            }
        }

        /// <summary>Attempts to work around an issue in the color picker.</summary>
        private void HotfixConvertRGBtoHSL()
        {
            // With both flags false, the next SetCachedColorBySlider call for hue and for
            // brightness only re-arms its flag and writes nothing.
            _setHueValueBySlider = false;
            _setBrightValueBySlider = false;
        }

        private bool _setHueValueBySlider, _setBrightValueBySlider;
        private void SetCachedColorBySlider(SolidColorBrush brush, SharedLightingConsts.HSL hsl)
        {
            // For example, UpdateAnimationAdvancedColor clears the flags, and its HueValue
            // assignment then only arms the hue flag. A later hue change by the user passes this
            // check and updates the RGB box, the slot and the cache, then publishes.
            if ((hsl == SharedLightingConsts.HSL.Hue && _setHueValueBySlider) || (hsl == SharedLightingConsts.HSL.Brightness && _setBrightValueBySlider))
            {
                RGBColorInput.UpdateRGBTextBox(brush);
                SetCustomThemeAddDeleteButtonColor(brush);
                _model.GetCachedSettings<AnimationLightingSettings>()[_model.SelectedZone].EffectInfos[_currentEffectIndex].ColorArray = new List<SolidColorBrush>(CurrentEffect.ColorArray);

                PublishLightingData();
                PublishCommonButtonData();
            }
            if (hsl == SharedLightingConsts.HSL.Hue)
            {
                _setHueValueBySlider = true;
            }
            else if (hsl == SharedLightingConsts.HSL.Brightness)
            {
                _setBrightValueBySlider = true;
            }
        }

        private void SetVisibilityBasic(Visibility visibility)
        {
            // Keeps the mode buttons and the RGB box in line with VisibilityBasic;
            // UpdateThemeVisibility may hide the RGB box again for the Themes scheme.
            VisibilityBasic = visibility;
            ColorPickerBasicBtn.MenuChecked = visibility == Visibility.Visible;
            ColorPickerAdvancedBtn.MenuChecked = visibility != Visibility.Visible;
            RGBColorInput.IsRGBTextBoxVisible = visibility != Visibility.Visible;
        }

        private void SelectCustomThemeAddDeleteButton(int index)
        {
            // Clears the slider flags before switching slots, so that showing the slot's colour on
            // the sliders is not stored back as an edit.
            HotfixConvertRGBtoHSL();
            UpdateSelectedEditColor(index);
        }

        private void SetCustomThemeAddDeleteButtonColor(SolidColorBrush brush, int index = -1)
        {
            // -1 means use the checked slot, falling back to slot 0 when no slot is checked.
            if (index == -1)
            {
                // look for selected button first
                index = 0;
                for (int i = 0; i < AddDelColorButtonCollection.Count; i++)
                {
                    if (AddDelColorButtonCollection[i].MenuChecked)
                    {
                        index = i;
                        break;
                    }
                }
            }

            ((KBLightingAniMenuItem)AddDelColorButtonCollection[index]).MenuBackgroundBrush = brush;
            // index must be below the current effect's colour count, or the assignment throws
            // ArgumentOutOfRangeException.
            effectInfos[_currentEffectIndex].ColorArray[index] = brush;
            _model.GetCachedSettings<AnimationLightingSettings>()[_model.SelectedZone].EffectInfos[_currentEffectIndex].ColorArray = new List<SolidColorBrush>(CurrentEffect.ColorArray);
        }

        private void SetColorPickerEditColor(ChassisLightingConsts.PhaseButtonAction act, int index = -1)
        {
            switch (act)
            {
                // Add custom color with RED
                case ChassisLightingConsts.PhaseButtonAction.Add:
                    // New slots always start as the application's RedColor resource and become the
                    // slot being edited.
                    var redBrush = Application.Current.Resources["RedColor"] as SolidColorBrush;
                    CurrentEffect.ColorArray.Add(redBrush);
                    // For example, with two colours the add makes the count three, and index 2 is
                    // selected.
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                    break;

                // Delete the custom color
                case ChassisLightingConsts.PhaseButtonAction.Delete:
                    // The last remaining slot becomes selected, e.g. deleting slot 1 of three
                    // colours leaves two and selects index 1.
                    CurrentEffect.ColorArray.RemoveAt(index);
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                    MyUpdateDeleteBtnVisibility();
                    break;

                // Select the custom color
                case ChassisLightingConsts.PhaseButtonAction.Select:
                    RGBColorInput.UpdateRGBTextBox(CurrentEffect.ColorArray[index]);
                    // VisibilityBasic is flipped and UpdateDeleteBtnVisibility runs once in each
                    // state. The second flip restores VisibilityBasic to its starting value.
                    VisibilityBasic = VisibilityBasic == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                    HotfixConvertRGBtoHSL();
                    UpdateDeleteBtnVisibility((KBLightingAniMenuItem)AddDelColorButtonCollection[index], index);
                    VisibilityBasic = (VisibilityBasic == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible);
                    HotfixConvertRGBtoHSL();
                    UpdateDeleteBtnVisibility((KBLightingAniMenuItem)AddDelColorButtonCollection[index], index);
                    MyUpdateDeleteBtnVisibility();
                    break;
            }

            // After any action, the cache gets a fresh copy of the current colour list, so later
            // slot edits do not alias it.
            _model.GetCachedSettings<AnimationLightingSettings>()[_model.SelectedZone].EffectInfos[_currentEffectIndex].ColorArray = new List<SolidColorBrush>(CurrentEffect.ColorArray);

            PublishLightingData();
            PublishCommonButtonData();
        }
    }
}
