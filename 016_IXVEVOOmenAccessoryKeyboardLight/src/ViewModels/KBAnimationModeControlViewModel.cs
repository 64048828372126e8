/*
 * Runs the Animation page of the accessory keyboard lighting UI. It builds the effect combo box,
 * preview images, scheme, theme and direction buttons, colour slots, colour picker and Apply
 * button, and keeps them in step with the CurrentEffect held by the base class. User edits arrive
 * through Prism DelegateCommands, change CurrentEffect and enable Apply. Apply does not write to
 * hardware directly: the command publishes a KbApplyClickObject on the shared pub/sub bus, and
 * ApplyButtonClick, which this view model also subscribes to, pushes the mode and effect to the
 * injected lighting model only when that object names Animation mode. Mode-change, last-setting
 * and module-status events arrive on the same bus and re-select the effect or pause the preview.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.AccessoryKeyboardLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using static IXVEVO.Omen.AccessoryKeyboardLightingModule.Models.AccessoryKeyboardLightingConsts;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;
using static IXVEVO.Omen.Core.UI.Common.Models.ColorPickerConsts;
using ResourcesStrings = IXVEVO.Omen.AccessoryKeyboardLightingModule.Properties.Resources;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.ViewModels
{
    /// <summary>
    /// View model for the Animation lighting mode. Effect selection, colour editing and slider
    /// handling come from KBLightingAniBaseViewModel; this class adds menu construction, event
    /// wiring and the Apply path.
    /// </summary>
    public class KBAnimationModeControlViewModel : KBLightingAniBaseViewModel
    {
        #region Fields
        /// <summary>
        /// Injected model that receives the applied mode and effect. It is also read for the
        /// currently stored animation number when the mode changes.
        /// </summary>
        private IAccessoryKeyboardLightingControlModel _lightingModel;
        /// <summary>
        /// Fixed identity of this page, set once to Animation. Incoming mode and apply events are
        /// compared against it.
        /// </summary>
        private KeyboardMode myKBMode;
        /// <summary>
        /// Last mode received through ModeChange. Until the first event arrives it holds the enum's
        /// default value, so OnModuleStatusChange ignores status events until then.
        /// </summary>
        private KeyboardMode currentMode;

        /// <summary>
        /// Backing fields for the lazily created commands below. Each stays null until its property
        /// is first read.
        /// </summary>
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        private DelegateCommand<string> _schemeButtonClickCommand;
        private DelegateCommand<string> _themesMenuClickCommand;
        private DelegateCommand<string> _directionMenuClickCommand;
        private DelegateCommand<string> _aniAddDeleteColorCheckedCommand;
        private DelegateCommand<string> _aniAddColorClickCommand;
        private DelegateCommand<string> _aniDeleteColorClickCommand;
        private DelegateCommand<string> _colorPickerClickCommand;
        private DelegateCommand<string> _kBColorButtonClickCommand;
        private DelegateCommand<string> _animationApplyCommand;

        /// <summary>
        /// Maps each of the eight animation effects to a fixed English name. The order matches the
        /// combo items built in GetEffectComboBox.
        /// </summary>
        private Dictionary<KbLightingEffect, string> EffectDic = new Dictionary<KbLightingEffect, string>()
        {
            {KbLightingEffect.LIGHTING_EFFECT_STATIC_SHUFFLE, "Color Cycle" },
            {KbLightingEffect.LIGHTING_EFFECT_SPARKLE,"Starlight" },
            {KbLightingEffect.LIGHTING_EFFECT_BREATHING, "Breathing" },
            {KbLightingEffect.LIGHTING_EFFECT_GHOSTING, "Ghosting" },
            {KbLightingEffect.LIGHTING_EFFECT_RIPPLE, "Ripple" },
            {KbLightingEffect.LIGHTING_EFFECT_WAVE, "Wave" },
            {KbLightingEffect.LIGHTING_EFFECT_LINE_STREAK, "Line Streak" },
            {KbLightingEffect.LIGHTING_EFFECT_RAINDROP, "Raindrop" },
        };
        #endregion

        #region Constructors
        /// <summary>
        /// Builds every menu collection before subscribing to events, so a handler that fires
        /// immediately finds its menus in place. The Get* builders read the command properties, so
        /// the commands are created here as well. Application.Current.MainWindow must already exist
        /// when this runs.
        /// </summary>
        public KBAnimationModeControlViewModel(IAnalyticsService analyticsService, IAccessoryKeyboardLightingControlModel lightingModel) : base(analyticsService)
        {
            // Kept for the whole lifetime of the view model. ApplyButtonClick, ModeChange and
            // SetAnimationEffect calls all go through it.
            _lightingModel = lightingModel;
            myKBMode = KeyboardMode.Animation;

            EffectMenuLabel = ResourcesStrings.Text_Effect;
            // The combo's selection-changed command is ComboBoxSelectedChangeCommand, which routes
            // to EffectChange.
            EffectComboBox = GetEffectComboBox();
            // Eight description strings, one per combo item by count and order.
            effectDescriptionList = GetEffectDescriptionList();

            PreviewMenuLabel = ResourcesStrings.Text_Preview;
            // Index 0 holds pre_1.gif, and so on up to index 7 holding pre_8.gif. This lines up
            // with the combo positions.
            effectGifList = GetEffectGifList();
            PreviewImgSource = GetDefaultPreviewImgSource();

            ColorPickerMenuLabel = ResourcesStrings.Text_Scheme;
            SchemeButtonCollection = GetSchemeButtonCollection();
            ThemeButtonCollection = GetThemeButtonCollection();

            SpeedMenuLabel = ResourcesStrings.Text_Speed;
            SlowMenuLabel = ResourcesStrings.Text_Slow;
            MediumMenuLabel = ResourcesStrings.Text_Medium;
            FastMenuLabel = ResourcesStrings.Text_Fast;

            SizeMenuLabel = ResourcesStrings.Text_RippleTXT;
            SmallMenuLabel = ResourcesStrings.Text_Small;
            BigMenuLabel = ResourcesStrings.Text_Large;

            DirectionMenuLabel = ResourcesStrings.Text_Direction;
            DirectionButtonCollection = GetDirectionButtonCollection();
            
            AddDelColorButtonCollection = GetAniAddDelColorButtonCollection();
            // The Basic and Advanced picker buttons get the same group name, so they form one
            // choice.
            ColorPickerBasicBtn = GetColorPickerBasicBtn("AccessoryKbAniBasicAdv");
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn("AccessoryKbAniBasicAdv");
            ColorButtonCollection = GetColorButtonCollection("AccessoryAniKBColorBtn");

            BorderHeight = 3d;
            BorderWidth = 48d;
            HueSliderImage = GetHueSliderImage();
            BrightSliderImage = GetBrightSliderImage();
            LabelHue = ResourcesStrings.Text_Hue;
            // The intensity label is taken from the Core UI resource set, not from this module's
            // resources.
            LabelBright = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Intensity;

            CommonButtonCollection = GetKBAniModeCommonBtnCollection();

            // Closing the main window replays ModeChange with the applied mode (see
            // MainWindow_Closing).
            Application.Current.MainWindow.Closing += MainWindow_Closing;
            // The four subscriptions cover mode switches, Apply clicks from any mode page,
            // restored animation settings and module activation.
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KeyboardMode>, KeyboardMode>.Instance.Subscribe(ModeChange);
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KbApplyClickObject>, KbApplyClickObject>.Instance.Subscribe(ApplyButtonClick);
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KBAnimationModeData>, KBAnimationModeData>.Instance.Subscribe(RefreshLastSetting);
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<Enums.ModuleStatus>, Enums.ModuleStatus>.Instance.Subscribe(OnModuleStatusChange);
        }
        #endregion

        #region Events
        /// <summary>
        /// Restores a saved animation. The stored effect list replaces effectInfos, and the 1-based
        /// effect number becomes a combo index; for example, effect 5 selects index 4 (Ripple). A
        /// value of 0 or less leaves the selection untouched.
        /// </summary>
        private void RefreshLastSetting(KBAnimationModeData modeData)
        { 
            effectInfos = modeData.EffectList;
            int index = modeData.Effect - 1;
            if (index >= 0)
            {
                // If the target index is already selected, the selection-changed command runs
                // directly so the effect is reloaded from the newly stored list. Otherwise the new
                // index is assigned.
                if ((EffectComboBox as ComboBoxMenuItem).MenuSelectedIndex == index)
                {
                    (EffectComboBox as ComboBoxMenuItem).MenuSelectionChangedCommand.Execute(EffectComboBox as ComboBoxMenuItem);

                }
                else
                    (EffectComboBox as ComboBoxMenuItem).MenuSelectedIndex = index;
            }

        }
        /// <summary>
        /// MenuData of a colour slot is parsed as an integer and turned from 1-based to 0-based;
        /// for example, "2" selects slot 1. int.Parse throws if the data is not numeric.
        /// </summary>
        private void OnAniAddDeleteBtnChecked(string obj)
        {
            // The same 1-based to 0-based conversion is used by OnAniDeleteClick. Both expect the
            // slot's MenuData to be a plain number.
            int index = int.Parse(obj.ToString());
            index--;
            ColorPickerEditColorChange(PhaseButtonAction.Select, index);
        }

        /// <summary>
        /// Removes the colour at the clicked slot's 0-based position from CurrentEffect.ColorArray.
        /// </summary>
        private void OnAniDeleteClick(string obj)
        {
            int index = int.Parse(obj.ToString());
            index--;
            ColorPickerEditColorChange(PhaseButtonAction.Delete, index);
        }

        /// <summary>
        /// Adding takes no slot index; the new colour always goes to the end of the list.
        /// </summary>
        private void OnAniAddColorClick(string obj)
        {
            ColorPickerEditColorChange(PhaseButtonAction.Add);
        }

        /// <summary>
        /// Central handler for the colour slots. Add and Delete change CurrentEffect.ColorArray and
        /// move the edit selection to the last remaining colour. Select only updates the delete
        /// button for the chosen slot. The default index of -1 is used only by Add, where it is
        /// ignored.
        /// </summary>
        private void ColorPickerEditColorChange(PhaseButtonAction act, int index = -1)
        {
            switch (act)
            {
                // The new colour starts as the application's RedColor brush. The edit selection
                // then moves to it; with two colours present, the new one becomes index 2.
                case PhaseButtonAction.Add:
                    CurrentEffect.ColorArray.Add(Application.Current.Resources["RedColor"] as SolidColorBrush);

                    // Selects the new last entry, so the picker edits the colour just added.
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);

                    ((MenuItem)ApplyButton).MenuEnabled = true;
                    break;
                // After removing, for example, index 1 of three colours, two remain and the
                // selection moves to index 1, the new last entry.
                case PhaseButtonAction.Delete:
                    CurrentEffect.ColorArray.RemoveAt(index);

                    // Selecting the last entry keeps the selection in range after the list
                    // shrinks.
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);

                    ((MenuItem)ApplyButton).MenuEnabled = true;
                    break;
                // Select does not change the colour list, so Apply is left as it is.
                case PhaseButtonAction.Select:
                    // The index must be within AddDelColorButtonCollection, which holds four
                    // slots.
                    UpdateDeleteBtnVisibility(AddDelColorButtonCollection[index] as KBLightingAniMenuItem, index);
                    break;
            }
        }

        /// <summary>
        /// A palette button's MenuData is the same colour string it was built from. It is converted
        /// back to a brush with the same converter used in GetColorButtonCollection, then applied
        /// to the selected colour slot.
        /// </summary>
        private void KBColorButtonClick(string obj)
        {
            SolidColorBrush color = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            UpdateColors(color);
        }

        /// <summary>
        /// Publishes the apply request instead of applying locally. Every mode page subscribed to
        /// the event, including this one, reacts in ApplyButtonClick.
        /// </summary>
        private void OnAnimationApply(string obj)
        {
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KbApplyClickObject>, KbApplyClickObject>.Instance.Publish(
                new KbApplyClickObject
                {
                    Mode = KeyboardMode.Animation,
                });
        }

        /// <summary>
        /// Runs for Apply clicks from any mode page. When Animation is the mode being applied, the
        /// mode is set before the effect, Apply is disabled until the next edit, and analytics,
        /// app-rating and profile-saved events are raised. When another mode is applied, this
        /// page's Apply is re-enabled so its settings can be applied again.
        /// </summary>
        private void ApplyButtonClick(KbApplyClickObject obj)
        {
            if (obj.Mode == myKBMode)
            {
                ((MenuItem)ApplyButton).MenuEnabled = false;
                // The mode is set on the model before the effect parameters are sent.
                _lightingModel.SetMode(myKBMode);
                _lightingModel.SetAnimationEffect(CurrentEffect);

                // Analytics are recorded only after the model calls return.
                HPA_ApplyClicked();
                OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }
            else
            {
                ((MenuItem)ApplyButton).MenuEnabled = true;
            }
        }

        /// <summary>
        /// Handles a mode switch. It records the mode, recomputes the applied mode through
        /// KBLightingHSAHelper and resynchronises the combo with the model's stored animation
        /// number; for example, AnimationMode 3 selects index 2 (Breathing).
        /// </summary>
        private void ModeChange(KeyboardMode obj)
        {
            currentMode = obj;
            // The applied mode is refreshed before the check at the end of this method reads it.
            KBLightingHelper.CurrentKbApplyMode = KBLightingHSAHelper.InitializeMode();
            (EffectComboBox as ComboBoxMenuItem).MenuSelectedIndex = _lightingModel.AnimationMode - 1;
            if (obj == myKBMode)
                PreviewGifPlayStatus = GifPlayStatus.Pause;
            else
                PreviewGifPlayStatus = GifPlayStatus.Pause;

            // When Animation is the applied mode and the user last edited the Static page, the
            // current animation effect is sent to the model again.
            if (KBLightingHelper.CurrentKbApplyMode == myKBMode && KBLightingHelper.PreviousEditMode == KeyboardMode.Static)
            {
                _lightingModel.SetAnimationEffect(CurrentEffect);
            }
        }

        /// <summary>
        /// Only acts while this page is the current mode. Status values other than Activate and
        /// Deactivate are ignored.
        /// </summary>
        private void OnModuleStatusChange(Enums.ModuleStatus obj)
        {
            if (currentMode != myKBMode)
                return;
            switch (obj)
            {
                case Enums.ModuleStatus.Activate:
                    PreviewGifPlayStatus = GifPlayStatus.Pause;
                    break;
                case Enums.ModuleStatus.Deactivate:
                    PreviewGifPlayStatus = GifPlayStatus.Pause;
                    break;
            }
        }

        /// <summary>
        /// On window close, ModeChange is replayed with the applied mode. This resyncs the combo
        /// with the model and can resend the effect, as described in ModeChange.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            ModeChange(KBLightingHelper.CurrentKbApplyMode);
        }

        /// <summary>
        /// Refreshes every control from the newly selected effect after the base class sets
        /// CurrentEffect. It returns early if no effect was found for the index. Visibility flags
        /// are reset to defaults first and then widened for specific effects: theme buttons for the
        /// Themes scheme, size for Ripple, direction for Wave.
        /// </summary>
        protected override void SetCurrentEffect(int index)
        {
            base.SetCurrentEffect(index);
            if (CurrentEffect == null)
            {
                return;
            }
            SchemePickerVisible = true;
            SchemeButtonsVisible = true;
            ThemeButtonsVisible = false;
            OtherSettingVisible = true;
            SizeSettingVisible = false;
            DirectionSettingVisible = false;
            AddDelColorButtonsVisible = true;

            // Theme buttons are shown only when the effect uses the Themes scheme.
            if (CurrentEffect.Scheme == KeyboardLightingConsts.KbColorScheme.Themes)
                ThemeButtonsVisible = true;

            // The scheme enum's numeric value is used as a position in SchemeButtonCollection. The
            // collection order (Themes, then Custom) must match those enum values.
            SchemeButtonCollection[(int)CurrentEffect.Scheme].MenuChecked = true;

            // The first theme button (Galaxy) is offered only for Wave and Color Cycle. The other
            // themes keep the visibility they were built with.
            if (CurrentEffect.Effect == (int)KbLightingEffect.LIGHTING_EFFECT_WAVE || CurrentEffect.Effect == (int)KbLightingEffect.LIGHTING_EFFECT_STATIC_SHUFFLE)
            {
                ThemeButtonCollection[0].MenuVisibility = true;
            }
            else
            {
                ThemeButtonCollection[0].MenuVisibility = false;
            }

            // Checks the theme button whose MenuData equals the effect's theme name. If none
            // matches, no theme button is checked by this loop.
            foreach (IMenuItem menuItem in ThemeButtonCollection)
            {
                if (menuItem.MenuData == CurrentEffect.Themes.ToString())
                {
                    menuItem.MenuChecked = true;
                    break;
                }
            }
            // Editing always restarts at the first colour slot when the effect changes.
            UpdateSelectedEditColor(0);

            Speed = CurrentEffect.Speed;


            Size = CurrentEffect.Size;


            // The direction button is matched by enum name against its MenuData. Only the first
            // match is checked.
            Direction = CurrentEffect.Direction;
            foreach (IMenuItem menuItem in DirectionButtonCollection)
            {
                if (CurrentEffect.Direction.ToString() == menuItem.MenuData)
                {
                    menuItem.MenuChecked = true;
                    break;
                }
            }

            // Ripple and Wave are mutually exclusive here, so at most one extra panel is turned
            // on.
            if (CurrentEffect.Effect == (int)KbLightingEffect.LIGHTING_EFFECT_RIPPLE)
            {
                SizeSettingVisible = true;
            }
            else if (CurrentEffect.Effect == (int)KbLightingEffect.LIGHTING_EFFECT_WAVE)
            {
                DirectionSettingVisible = true;
            }

        }


        /// <summary>
        /// After the base updates the hue state, the hue thumb colour is written into the selected
        /// colour slot.
        /// </summary>
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnHueValueChanged(obj);
            UpdateColors(HueThumbColor);
        }

        /// <summary>
        /// Same as the hue handler, but uses the brightness thumb colour.
        /// </summary>
        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnBrightValueChanged(obj);
            UpdateColors(BrightThumbColor);
        }

        /// <summary>
        /// After the base switches between Basic and Advanced, the picker is reloaded from the
        /// current colour.
        /// </summary>
        protected override void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            base.ColorPickerSelChanged(obj);
            UpdateColorPickerValue();
        }

        #endregion

        #region Commands
        /// <summary>
        /// Each command is created on first read and then cached, so the menu items built in the
        /// constructor and the view share the same instance.
        /// </summary>
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand =>
           _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(EffectChange));

        public DelegateCommand<string> SchemeButtonClickCommand =>
           _schemeButtonClickCommand ?? (_schemeButtonClickCommand = new DelegateCommand<string>(SchemeButtonClick));

        public DelegateCommand<string> ThemesMenuClickCommand =>
           _themesMenuClickCommand ?? (_themesMenuClickCommand = new DelegateCommand<string>(ThemesButtonClick));

        public DelegateCommand<string> DirectionMenuClickCommand =>
           _directionMenuClickCommand ?? (_directionMenuClickCommand = new DelegateCommand<string>(DirectionButtonClick));

        public DelegateCommand<string> AniAddDeleteColorCheckedCommand =>
           _aniAddDeleteColorCheckedCommand ?? (_aniAddDeleteColorCheckedCommand = new DelegateCommand<string>(OnAniAddDeleteBtnChecked));

        public DelegateCommand<string> AniAddColorClickCommand =>
           _aniAddColorClickCommand ?? (_aniAddColorClickCommand = new DelegateCommand<string>(OnAniAddColorClick));

        public DelegateCommand<string> AniDeleteColorClickCommand =>
           _aniDeleteColorClickCommand ?? (_aniDeleteColorClickCommand = new DelegateCommand<string>(OnAniDeleteClick));

        /// <summary>
        /// Binds directly to the base class's string overload of ColorPickerSelChanged, not to the
        /// enum override in this class.
        /// </summary>
        public DelegateCommand<string> ColorPickerClickCommand =>
           _colorPickerClickCommand ?? (_colorPickerClickCommand = new DelegateCommand<string>(base.ColorPickerSelChanged));

        public DelegateCommand<string> KBColorButtonClickCommand =>
           _kBColorButtonClickCommand ?? (_kBColorButtonClickCommand = new DelegateCommand<string>(KBColorButtonClick));

        public DelegateCommand<string> AnimationApplyCommand =>
           _animationApplyCommand ?? (_animationApplyCommand = new DelegateCommand<string>(OnAnimationApply));
        #endregion

        #region 

        /// <summary>
        /// The eight items are in effect order. Position equals effect number minus one, as
        /// RefreshLastSetting and ModeChange assume, so reordering them would select the wrong
        /// effect.
        /// </summary>
        private IMenuItem GetEffectComboBox()
        {

            return new ComboBoxMenuItem
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>
                {
                    new MenuItem
                    {
                        MenuName = ResourcesStrings.Text_ColorCycle
                    },
                    new MenuItem
                    {
                        MenuName = ResourcesStrings.Text_Starlight
                    },

                    new MenuItem
                    {
                        MenuName = ResourcesStrings.Text_Breathing
                    },
                    new MenuItem
                    {
                        MenuName = ResourcesStrings.Text_Ghosting
                    },
                    new MenuItem
                    {
                        MenuName = ResourcesStrings.Text_Ripple
                    },
                    new MenuItem
                    {
                        MenuName = ResourcesStrings.Text_Wave
                    },
                    new MenuItem
                    {
                        MenuName = ResourcesStrings.Text_LineStreak
                    },
                    new MenuItem
                    {
                        MenuName = ResourcesStrings.Text_Raindrop
                    }
                }
            };

        }

        /// <summary>
        /// Must keep eight entries in the same order as the combo items.
        /// </summary>
        private List<string> GetEffectDescriptionList()
        {
            return new List<string>()
            {
                ResourcesStrings.Text_Key1,
                ResourcesStrings.Text_Key2,
                ResourcesStrings.Text_Key3,
                ResourcesStrings.Text_Key4,
                ResourcesStrings.Text_Key5,
                ResourcesStrings.Text_Key6,
                ResourcesStrings.Text_Key7,
                ResourcesStrings.Text_Key8,
            };

        }

        /// <summary>
        /// Loads pre_1.gif to pre_8.gif from the module's assembly resources.
        /// BitmapCacheOption.OnLoad decodes each image fully at EndInit, so all eight previews are
        /// read at construction.
        /// </summary>
        private List<ImageSource> GetEffectGifList()
        {
            List<ImageSource> imagesource = new List<ImageSource>();
            for (int i = 1; i <= 8; i++)
            {
                BitmapImage bitimg = new BitmapImage();
                bitimg.BeginInit();
                bitimg.UriSource = new Uri(string.Format("pack://application:,,,/IXVEVO.Omen.AccessoryKeyboardLightingModule;component/Assets/Preview/pre_{0}.gif", i));
                bitimg.CacheOption = BitmapCacheOption.OnLoad;
                bitimg.EndInit();
                imagesource.Add(bitimg);
            }
            return imagesource;
        }

        /// <summary>
        /// Static keyboard image shown before any effect preview is chosen.
        /// </summary>
        private ImageSource GetDefaultPreviewImgSource()
        {
            BitmapImage defaultImgSource = new BitmapImage();
            defaultImgSource.BeginInit();
            defaultImgSource.UriSource = new Uri("pack://application:,,,/IXVEVO.Omen.AccessoryKeyboardLightingModule;component/Assets/Preview/keyboard-preview.png");
            defaultImgSource.CacheOption = BitmapCacheOption.OnLoad;
            defaultImgSource.EndInit();
            return defaultImgSource;

        }

        /// <summary>
        /// The order Themes, Custom is relied on by the enum-to-index lookup in SetCurrentEffect.
        /// MenuData holds the enum name.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSchemeButtonCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem
                {
                    MenuName = ResourcesStrings.Text_Theme,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = KeyboardLightingConsts.KbColorScheme.Themes.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryColorScheme",
                },
                new KBLightingMenuItem
                {
                    MenuName = ResourcesStrings.Text_Custom,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = KeyboardLightingConsts.KbColorScheme.Custom.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryColorScheme",
                },
            };
        }

        /// <summary>
        /// Theme buttons carry the KbThemes name in MenuData, which SetCurrentEffect matches
        /// against the effect. Galaxy starts hidden; SetCurrentEffect shows it for Wave and Color
        /// Cycle.
        /// </summary>
        private ObservableCollection<IMenuItem> GetThemeButtonCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem
                {
                    MenuName = ResourcesStrings.Text_Galaxy,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Galaxy.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked                    = false,
                    MenuVisibility = false,
                    MenuGroupName = "AniThemes",
                },
                new KBLightingMenuItem
                {
                    MenuName = ResourcesStrings.Text_Volcano,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Volcano.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked                    = false,
                    MenuVisibility                 = true,
                    MenuGroupName = "AniThemes",
                },
                new KBLightingMenuItem
                {
                    MenuName = ResourcesStrings.Text_Jungle,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Jungle.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked                    = false,
                    MenuVisibility                 = true,
                    MenuGroupName = "AniThemes",
                },
                new KBLightingMenuItem
                {
                    MenuName = ResourcesStrings.Text_Ocean,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Ocean.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked                    = false,
                    MenuVisibility                 = true,
                    MenuGroupName = "AniThemes",
                },
            };
        }

        /// <summary>
        /// Six direction buttons whose image paths come from a {direction}-{state} template. The
        /// "left" images belong to DIRECTION_RIGHT_TO_LEFT and the "right" images to
        /// DIRECTION_LEFT_TO_RIGHT. MenuData holds the enum name that SetCurrentEffect compares
        /// with.
        /// </summary>
        public ObservableCollection<IMenuItem> GetDirectionButtonCollection()
        {
            const string directionImageFormat = "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png";
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem
                {
                    MenuImage = string.Format(directionImageFormat, "left", "default"),
                    MenuImageOver = string.Format(directionImageFormat, "left", "hover"),
                    MenuImagePressed          = string.Format(directionImageFormat, "left", "active"),
                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_RIGHT_TO_LEFT.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryAniDirection",
                },
                new KBLightingMenuItem
                {
                    MenuImage                 = string.Format(directionImageFormat, "right", "default"),
                    MenuImageOver             = string.Format(directionImageFormat, "right", "hover"),
                    MenuImagePressed          = string.Format(directionImageFormat, "right", "active"),
                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_LEFT_TO_RIGHT.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryAniDirection",
                },
                new KBLightingMenuItem
                {
                    MenuImage                 = string.Format(directionImageFormat, "up", "default"),
                    MenuImageOver             = string.Format(directionImageFormat, "up", "hover"),
                    MenuImagePressed          = string.Format(directionImageFormat, "up", "active"),
                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_UP.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryAniDirection",
                },
                new KBLightingMenuItem
                {
                    MenuImage                 = string.Format(directionImageFormat, "down", "default"),
                    MenuImageOver             = string.Format(directionImageFormat, "down", "hover"),
                    MenuImagePressed          = string.Format(directionImageFormat, "down", "active"),
                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_DOWN.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryAniDirection",
                },
                new KBLightingMenuItem
                {
                    MenuImage                 = string.Format(directionImageFormat, "inwards", "default"),
                    MenuImageOver             = string.Format(directionImageFormat, "inwards", "hover"),
                    MenuImagePressed          = string.Format(directionImageFormat, "inwards", "active"),
                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_INWARD.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryAniDirection",
                },
                new KBLightingMenuItem
                {
                    MenuImage                 = string.Format(directionImageFormat, "outwards", "default"),
                    MenuImageOver             = string.Format(directionImageFormat, "outwards", "hover"),
                    MenuImagePressed          = string.Format(directionImageFormat, "outwards", "active"),
                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_OUTWARD.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryAniDirection",
                },
            };
        }

        /// <summary>
        /// Four colour slots sharing the same select, add and delete commands. Only the first is
        /// visible at start and all begin disabled. Their MenuData is parsed as a 1-based number by
        /// the slot handlers.
        /// </summary>
        public ObservableCollection<IMenuItem> GetAniAddDelColorButtonCollection()
        {
            const string trashImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png";
            const string addImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png";
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingAniMenuItem
                {
                    MenuName = ResourcesStrings.Text_1,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = ResourcesStrings.Text_1,
                    MenuVisibility = true,
                    MenuEnabled = false,
                    MenuGroupName = "AniDelColor",
                    MenuImage = trashImage,
                    MenuImage2 = addImage
                },
                new KBLightingAniMenuItem
                {
                    MenuName = ResourcesStrings.Text_2,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = ResourcesStrings.Text_2,
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = "AniDelColor",
                    MenuImage = trashImage,
                    MenuImage2 = addImage
                },
                new KBLightingAniMenuItem
                {
                    MenuName = ResourcesStrings.Text_3,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = ResourcesStrings.Text_3,
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = "AniDelColor",
                    MenuImage = trashImage,
                    MenuImage2 = addImage
                },
                new KBLightingAniMenuItem
                {
                    MenuName = ResourcesStrings.Text_4,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = ResourcesStrings.Text_4,
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = "AniDelColor",
                    MenuImage = trashImage,
                    MenuImage2 = addImage
                },
            };
        }

        /// <summary>
        /// Starts checked, so Basic is the initial picker. MenuData carries the enum name to the
        /// picker command.
        /// </summary>
        private IMenuItem GetColorPickerBasicBtn(string groupName)
        {
            return new MenuItem
            {
                MenuName = ResourcesStrings.Text_Basic,
                MenuCommand = ColorPickerClickCommand,
                MenuData = KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = groupName
            };

        }

        /// <summary>
        /// Starts unchecked and shares the group name passed in with the Basic button.
        /// </summary>
        private IMenuItem GetColorPickerAdvBtn(string groupName)
        {
            return new MenuItem
            {
                MenuName = ResourcesStrings.Text_Advanced,
                MenuCommand = ColorPickerClickCommand,
                MenuData = KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = groupName
            };
        }

        /// <summary>
        /// Builds one palette button per entry in ColorPickerConsts.ColorList. The colour string is
        /// both converted for display and kept as MenuData for the click handler.
        /// </summary>
        private ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName)
        {
            ObservableCollection<IMenuItem> colorButtons = new ObservableCollection<IMenuItem>();
            foreach (string menuColor in ColorPickerConsts.ColorList)
            {
                colorButtons.Add(new ColorPickerMenuItem
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(menuColor),
                    MenuCommand = KBColorButtonClickCommand,
                    MenuData = menuColor,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = groupName,
                });
            }
            return colorButtons;
        }

        private string GetHueSliderImage()
        {
            return "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
        }
        public string GetBrightSliderImage()
        {
            return "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
        }
        /// <summary>
        /// Holds the single Apply entry, which starts disabled; clicking it runs
        /// AnimationApplyCommand.
        /// </summary>
        public ObservableCollection<IMenuItem> GetKBAniModeCommonBtnCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem
                {
                    MenuName = ResourcesStrings.Text_Apply,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = AnimationApplyCommand,
                    MenuVisibility = true,
                    MenuEnabled = false,
                },
            };
        }
        #endregion

        #region GA
        /// <summary>
        /// Each click gets a fresh GUID as track ID. The module-name dimension is set under that ID
        /// before the event is tracked, and the same ID, category and action go to the App Center
        /// logger. Category is assigned to the inherited member, so it keeps this value afterwards.
        /// </summary>
        private void HPA_ApplyClicked()
        {
            string Action = GaConstants.ActionApplyClicked;
            Category = GaConstants.CategoryKeyboard;
            string TrackID = Guid.NewGuid().ToString();
            AnalyticsService.SetCustomDimension(TrackID, GaConstants.Cd19_ModuleName, GaConstants.AccessoryKeyboardLightingModuleName);
            // The label is "N/A" and the value is 1 for every Apply click.
            AnalyticsService.TrackEvent(TrackID, Category, Action, "N/A", 1, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category={Category}, Action={Action}");
        }

        /// <summary>
        /// Reports the number of colours for the Custom scheme and "N/A" otherwise; for example,
        /// three custom colours give "3".
        /// </summary>
        private string HPA_GetKbColorSchemeCustomValue()
        {
            string keyboardType = "N/A";
            if (CurrentEffect.Scheme == KeyboardLightingConsts.KbColorScheme.Custom)
                keyboardType = CurrentEffect.ColorArray.Count.ToString();
            return keyboardType;
        }
        #endregion
    }
}
