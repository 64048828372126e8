/*
 * Drives the headset lighting animation panel: a view model that keeps an effect combobox, speed
 * buttons, theme and scheme buttons, six add/delete color slots and a hue/brightness picker in
 * step with the headset model's SaveData. The constructor builds every button collection.
 * SetDefaultAnimation must then be called with the zone item before anything else, since most
 * update paths touch that item. UpdateGUIControl loads the saved mode and fills the GUI from it.
 * User actions go through commands, write the change back into SaveData.HeadsetLightingDatas for
 * the current combobox entry, and finish with UpdateCommonBtnAndAnimation to refresh the common
 * buttons and the preview. A BackgroundWorker cycles the zone item's brush through the current
 * colors while the first combobox entry is active.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.AccessoryHeadsetLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.AudioDevice;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Newtonsoft.Json.Linq;

#nullable enable
namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.ViewModels
{
    /// <summary>
    /// View model for one headset's animation settings. It holds the combobox position in
    /// _currentEffectIndex and turns it into a HeadsetLightingEnum on demand, so every save goes to
    /// the data for the entry shown at that moment.
    /// </summary>
    public class AnimationDataContext : KBLightingAniBaseViewModel
    {
        private const string AddDelColorButton1 = "1";
        private const string AddDelColorButton2 = "2";
        private const string AddDelColorButton3 = "3";
        private const string AddDelColorButton4 = "4";
        private const string AddDelColorButton5 = "5";
        private const string AddDelColorButton6 = "6";
        private const string InfoTipCloseButtonImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tooltip-close.png";
        /// <summary>
        /// Assigned to BorderHeight in the constructor to set the gap between the labels and the
        /// sliders in animation mode.
        /// </summary>
        private const double LabelSliderSpaceHeightAnimationMode = 3.0;
        /// <summary>
        /// Assigned to BorderWidth in the constructor to set the width between the hue and
        /// brightness sliders.
        /// </summary>
        private const double HueBrightSpaceWidth = 48;

        /// <summary>
        /// Runs BkWork_DoWork. It supports cancellation, and StopBackgroundWorker is the only
        /// caller of CancelAsync.
        /// </summary>
        private readonly BackgroundWorker bkWork = new ();
        
        private IAccessoryHeadsetLightingControlModel _headsetModel;
        /// <summary>
        /// Effect order for the two BLE HP9 headset types. A combobox index is a position in this
        /// list, so 0 maps to Off and 1 to Static.
        /// </summary>
        private List<HeadsetLightingEnum> _twoEffectList = new (){HeadsetLightingEnum.Off, HeadsetLightingEnum.Static};
        /// <summary>
        /// Effect order for every other headset type. Index 0 maps to Off, 1 to Animation, 2 to
        /// Audio and 3 to Static.
        /// </summary>
        private List<HeadsetLightingEnum> _fourEffectList = new (){HeadsetLightingEnum.Off, HeadsetLightingEnum.Animation, HeadsetLightingEnum.Audio, HeadsetLightingEnum.Static};
        /// <summary>
        /// Recomputed from _currentEffectIndex on every read. Any change to the index therefore
        /// redirects later saves to a different entry in HeadsetLightingDatas.
        /// </summary>
        public HeadsetLightingEnum CurrentComboboxSelectEnum => GetComboboxSelectEnum(_currentEffectIndex);
        public bool ColorPickerMenuLabelVisible { get; set; }
        /// <summary>
        /// Gates combobox changes and blinking. When it is false, OnComboboxSelectChanged returns
        /// early and SetBlinkingAnimationStartStop only stops the worker.
        /// </summary>
        private bool _datacontextVisible;
        public bool DatacontextVisible
        {
            get => _datacontextVisible;
            set=> SetProperty(ref _datacontextVisible, value);
        }
        
        /// <summary>
        /// Milliseconds each blink color stays shown. BkWork_DoWork passes it to Thread.Sleep.
        /// </summary>
        private ushort _ledSpeedTime;
        private IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed _ledSpeed;
        public IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed LEDSpeed
        {
            get => _ledSpeed;
            // The property is set first. The interval in _ledSpeedTime and the saved LEDinterval
            // change only for speeds present in _ledSpeedMapping, so an unmapped value leaves the
            // previous interval in place.
            set
            {
                SetProperty(ref _ledSpeed, value);
                if (_ledSpeedMapping.ContainsKey(value))
                {
                    _ledSpeedTime = _ledSpeedMapping[value];
                    // Writes to the entry for the current combobox position. _currentEffectIndex
                    // must already point at the right effect when LEDSpeed is assigned.
                    _headsetModel.SaveData.HeadsetLightingDatas[CurrentComboboxSelectEnum].LEDinterval = _ledSpeedTime;
                }
            }
        }

        /// <summary>
        /// Builds a new, empty item on every read, so no state carries over between reads.
        /// </summary>
        public override KBLightingMenuItem ApplyButton => new ();

        private IMenuItem _animationCombobox;
        public IMenuItem AnimationCombobox
        {
            get 
            {
                // Created lazily on first read. The constructor reaches it through this getter,
                // and the selection command is bound before any items are added.
                if (_animationCombobox == null)
                {
                    _animationCombobox = new ComboBoxMenuItem
                    {
                        MenuName = "",
                        MenuStyle = Application.Current.Resources["MeiComboBoxStyle"] as Style,
                        MenuItemContainerStyle = Application.Current.Resources["MeiComboBoxItemStyle"] as Style,
                        MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(OnComboboxSelectChanged),
                        MenuEnabled = true,
                    };
                }
                return _animationCombobox;
            }
            set => SetProperty(ref _animationCombobox, value);
        }

        private ObservableCollection<IMenuItem> _speedButtonCollection;
        public ObservableCollection<IMenuItem> SpeedButtonCollection
        {
            get => _speedButtonCollection;
            set => SetProperty(ref _speedButtonCollection, value);
        }

        private IMenuItem _headsetLightingTipButton;
        public IMenuItem HeadsetLightingTipButton
        {
            get => _headsetLightingTipButton;
            set => SetProperty(ref _headsetLightingTipButton, value);
        }
        
        private IMenuItem _headsetLightingTip;
        public IMenuItem HeadsetLightingTip
        {
            get => _headsetLightingTip;
            set => SetProperty(ref _headsetLightingTip, value);
        }

        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _speedSliderValueChangeCommand;
        /// <summary>
        /// Bound to the speed slider. The slider value is used as both a button position and a
        /// LedRunSpeed value.
        /// </summary>
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> SpeedSliderValueChangeCommand =>
            _speedSliderValueChangeCommand ?? (_speedSliderValueChangeCommand =
                new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnSpeedSliderValueChanged));

        private DelegateCommand<string> _aniAddDeleteColorCheckedCommand;
        /// <summary>
        /// Each add/delete slot passes its one-based MenuData string through this command. The
        /// handler converts it to a zero-based color index.
        /// </summary>
        private DelegateCommand<string> AniAddDeleteColorCheckedCommand =>
            _aniAddDeleteColorCheckedCommand ?? (_aniAddDeleteColorCheckedCommand =
                new DelegateCommand<string>(OnAniAddDeleteBtnChecked));

        private DelegateCommand<string> _aniAddColorClickCommand;
        private DelegateCommand<string> AniAddColorClickCommand =>
            _aniAddColorClickCommand ?? (_aniAddColorClickCommand =
                new DelegateCommand<string>(OnAniAddColorClick));

        private DelegateCommand<string> _aniDeleteColorClickCommand;
        private DelegateCommand<string> AniDeleteColorClickCommand =>
            _aniDeleteColorClickCommand ?? (_aniDeleteColorClickCommand =
                new DelegateCommand<string>(OnAniDeleteClick));

        private DelegateCommand<string> _colorPickerClickCommand;
        private DelegateCommand<string> ColorPickerClickCommand => _colorPickerClickCommand ??=
            new DelegateCommand<string>(ColorPickerSelChanged);

        private DelegateCommand<string> _kBColorButtonClickCommand;
        private DelegateCommand<string> KBColorButtonClickCommand => _kBColorButtonClickCommand ??=
            new DelegateCommand<string>(OnBasicColorButtonClick);

        private DelegateCommand<string> _tipButtonClickCommand;
        private DelegateCommand<string> TipButtonClickCommand => _tipButtonClickCommand ??=
            new DelegateCommand<string>(OnTipButtonClick);

        private DelegateCommand<string> _tipCloseClickCommand;
        private DelegateCommand<string> TipCloseClickCommand => _tipCloseClickCommand?? (_tipCloseClickCommand =
            new DelegateCommand<string>(OnTipCloseClick));

        private DelegateCommand<string> _speedButtonClickCommand;
        public DelegateCommand<string> SpeedButtonClickCommand => _speedButtonClickCommand ??=
            new DelegateCommand<string>(OnSpeedButtonClick);

        /// <summary>
        /// Preview animation set from outside. UpdateGUIAnimation does nothing while this is null.
        /// </summary>
        public BaseGUILightingAnimation GUIAnimation { get; set; }

        public IMenuItem ResetToDefault { get; set; }

        /// <summary>
        /// Order matters here. The combobox list is built, labels and button collections are
        /// created, effectInfos is loaded, and the worker is wired up. For most headset types,
        /// themes, schemes and two extra combobox entries are added last.
        /// </summary>
        public AnimationDataContext(IAnalyticsService analyticsService, IAccessoryHeadsetLightingControlModel _accModel) : base(analyticsService)
        {
            _headsetModel = _accModel;
            
            (AnimationCombobox as ComboBoxMenuItem).MenuItemsSource = new ObservableCollection<IMenuItem>();
            (AnimationCombobox as ComboBoxMenuItem).MenuItemsSource.Add(new MenuItem()
            {
                MenuName = Properties.Resources.Text_ColorShift,
                MenuVisibility = true
            });  
            // The Audio entry is added only when the headset type is known.
            // UpdateAnimationGUIByMode finds it by its display text, not by its index.
            if (_accModel.HeadseInfo.HeadsetType != OMENHeadsets.OMEN_HS_Unknown)
            {
                (AnimationCombobox as ComboBoxMenuItem).MenuItemsSource.Add(new MenuItem()
                {
                    MenuName = Properties.Resources.Text_Audio,
                    MenuVisibility = true
                });
            } 
            
            (AnimationCombobox as ComboBoxMenuItem).MenuSelectedIndex = 0;
            // The radio group names include the headset type name, so each headset type's buttons
            // form their own group.
            var greyCircleBtns = $"AccessoryAniBasicAdv{_accModel.HeadseInfo.HeadsetType.ToString()}";
            var ColorBtnsStyle = $"AccessoryAniKBColorBtn{_accModel.HeadseInfo.HeadsetType.ToString()}";
            ColorPickerMenuLabelVisible = true;
            ColorPickerMenuLabel = Properties.Resources.Text_Scheme;
            SpeedMenuLabel = Properties.Resources.Text_Speed;
            SlowMenuLabel = Properties.Resources.Text_Slow;
            MediumMenuLabel = Properties.Resources.Text_Medium;
            FastMenuLabel = Properties.Resources.Text_Fast;
            AddDelColorButtonCollection = GetAniAddDelColorButtonCollection();
            ColorPickerBasicBtn = GetColorPickerBasicBtn(greyCircleBtns);
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn(greyCircleBtns);
            ColorButtonCollection = GetColorButtonCollection(ColorBtnsStyle);
            BorderHeight = LabelSliderSpaceHeightAnimationMode;
            BorderWidth = HueBrightSpaceWidth;
            HueSliderImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            LabelHue = Properties.Resources.Text_Hue;
            LabelBright = Properties.Resources.Text_Brightness;
            
            _headsetLightingTipButton = new MenuItem
            {
                MenuStyle = Application.Current.Resources["InfoButton"] as Style,
                MenuName = "i",
                MenuCommand = TipButtonClickCommand
            };
            
            _headsetLightingTip = new MenuItem
            {
                MenuName = Properties.Resources.Text_Tip,
                MenuImage = InfoTipCloseButtonImage,
                MenuCommand = TipCloseClickCommand
            };
            
            _speedButtonCollection = GetSpeedButtonCollection();
            OtherSettingVisible = true;
            AddDelColorButtonsVisible = true;
            // Default colors and settings for each effect, by headset type. InitDefaultGUI and
            // UpdateEffectInfoColor later overwrite entries in this list by index.
            effectInfos = LightingData.GetDefaultEffectInfos(_accModel.HeadseInfo.HeadsetType);
            _currentEffectIndex = 0;
            bkWork.WorkerSupportsCancellation = true;
            bkWork.DoWork += BkWork_DoWork;
            // Only the two BLE HP9 types keep a short combobox and no theme or scheme buttons. On
            // those types, ThemeButtonCollection and SchemeButtonCollection stay unset, and the
            // null checks in UpdateGUIControl rely on that.
            switch (_accModel.HeadseInfo.HeadsetType)
            {
                case OMENHeadsets.OMEN_HS_BLEMiniHP9:
                case OMENHeadsets.OMEN_HS_BLEMicHP9:
                    break;
                default:
                    (AnimationCombobox as ComboBoxMenuItem).MenuItemsSource.Insert(1,new MenuItem()
                    {
                        MenuName = Resources.Text_Breathing,
                        MenuVisibility = true
                    });
                    (AnimationCombobox as ComboBoxMenuItem).MenuItemsSource.Insert(1,new MenuItem()
                    {
                        MenuName = Resources.Text_Blinking,
                        MenuVisibility = true
                    });
                    // Other headset types show the scheme buttons, so the picker label is hidden.
                    ColorPickerMenuLabelVisible = false;
                    ColorPickerMenuLabel = null;
                    ThemeButtonCollection = GetThemeButtonCollection();
                    ThemeButtonsVisible = true;
                    SchemeButtonCollection = GetSchemeButtonCollection();
                    SchemeButtonsVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Loops through the current colors for as long as the worker runs. Each color is written
        /// to the zone item and then held for _ledSpeedTime ms. Cancellation is checked before each
        /// color, so a stop request takes effect within one interval. With Medium selected (1000
        /// ms) and three colors, one full cycle takes three seconds.
        /// </summary>
        private void BkWork_DoWork(object sender, DoWorkEventArgs e)
        {
            if (sender is BackgroundWorker worker)
            {
                while (true)
                {
                    for (int i = 0; i < CurrentEffect.ColorArray.Count; i++)
                    {
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // This assigns a brush to a UI-bound item from the worker thread. The
                        // item's own setter decides how that reaches the view.
                        _blinkItem.MenuBackgroundBrush = CurrentEffect.ColorArray[i];
                        Thread.Sleep(_ledSpeedTime);
                    }
                }
            }
        }
        
        /// <summary>
        /// Three toggle buttons in one radio group. Each MenuData holds the LedRunSpeed name that
        /// OnSpeedButtonClick parses back.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSpeedButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new SpeedButtonMenuItem()
                {
                    MenuGroupName = "HeadsetSpeedButton",
                    MenuName = Properties.Resources.Text_Slow,
                    MenuStyle = Application.Current.Resources["AniSliderToggleButtonStyle"] as Style,
                    MenuCommand = SpeedButtonClickCommand,
                    MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed.Slow.ToString(),
                    MenuHorizontalAlignment = HorizontalAlignment.Left
                },
                new SpeedButtonMenuItem()
                {
                    MenuGroupName = "HeadsetSpeedButton",
                    MenuName = Properties.Resources.Text_Medium,
                    MenuStyle = Application.Current.Resources["AniSliderToggleButtonStyle"] as Style,
                    MenuCommand = SpeedButtonClickCommand,
                    MenuMargin = new Thickness(3.0,0.0,3.0,0.0),
                    MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed.Medium.ToString(),
                    MenuHorizontalAlignment = HorizontalAlignment.Center
                },
                new SpeedButtonMenuItem()
                {
                    MenuGroupName = "HeadsetSpeedButton",
                    MenuName = Properties.Resources.Text_Fast,
                    MenuStyle = Application.Current.Resources["AniSliderToggleButtonStyle"] as Style,
                    MenuCommand = SpeedButtonClickCommand,
                    MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed.Fast.ToString(),
                    MenuHorizontalAlignment = HorizontalAlignment.Right
                },
            };
        }
        
        /// <summary>
        /// Casts the slider value to int and uses it as the button position. The same number is
        /// then cast to LedRunSpeed. For example, 2.0 checks the third button and selects the speed
        /// whose value is 2. The buttons must therefore stay in enum order.
        /// </summary>
        private void OnSpeedSliderValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            SpeedButtonCollection[(int) obj.NewValue].MenuChecked = true;
            OnSpeedButtonClick(((IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed)obj.NewValue).ToString());
        }
        
        /// <summary>
        /// The string must be a LedRunSpeed name, otherwise Enum.Parse throws. Setting LEDSpeed
        /// saves the interval, and the refresh pushes it to the preview.
        /// </summary>
        private void OnSpeedButtonClick(string obj)
        {
            LEDSpeed = (IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed)Enum.Parse(typeof(IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed), obj);
            UpdateCommonBtnAndAnimation();
        }

        private void OnTipCloseClick(string obj)
        {
            HeadsetLightingTip.MenuVisibility = false;
        }
        
        /// <summary>
        /// The info button toggles the tip, and the close image in OnTipCloseClick only hides it.
        /// </summary>
        private void OnTipButtonClick(string obj)
        {
            HeadsetLightingTip.MenuVisibility = !HeadsetLightingTip.MenuVisibility;
        }
        
        /// <summary>
        /// Six color slots in one radio group. MenuData runs from "1" to "6", one-based, and
        /// matches each slot's position in the collection plus one. Color-index handlers subtract
        /// one from it.
        /// </summary>
        private ObservableCollection<IMenuItem> GetAniAddDelColorButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingAniMenuItem
                {
                    MenuName = AddDelColorButton1,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "1",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuGroupName = "HeadSetAniDelColor",
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 =@"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
                new KBLightingAniMenuItem
                {
                    MenuName = AddDelColorButton2,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "2",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuGroupName = "HeadSetAniDelColor",
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 =@"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
                new KBLightingAniMenuItem
                {
                    MenuName = AddDelColorButton3,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "3",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuGroupName = "HeadSetAniDelColor",
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 =@"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
                new KBLightingAniMenuItem
                {
                    MenuName = AddDelColorButton4,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "4",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuGroupName = "HeadSetAniDelColor",
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 =@"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
                new KBLightingAniMenuItem
                {
                    MenuName = AddDelColorButton5,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "5",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuGroupName = "HeadSetAniDelColor",
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 =@"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
                new KBLightingAniMenuItem
                {
                    MenuName = AddDelColorButton6,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = "6",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuGroupName = "HeadSetAniDelColor",
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 =@"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
            };
        }

        /// <summary>
        /// Zone item that the blink worker recolors and that UpdateAnimationGUIByMode shows or
        /// hides. It stays null until SetDefaultAnimation runs.
        /// </summary>
        private SelectedZoneMenuItem _blinkItem;
        /// <summary>
        /// Entry point after construction. zoneItem must be a SelectedZoneMenuItem. Its current
        /// brush is kept as the brush to restore when blinking stops, and then the whole GUI is
        /// loaded from saved data.
        /// </summary>
        public void SetDefaultAnimation(IMenuItem zoneItem)
        {
            SelectedZoneMenuItem item = zoneItem as SelectedZoneMenuItem;
            defBrush = item.MenuBackgroundBrush;
            _blinkItem = item;
            UpdateGUIControl();
        }

        /// <summary>
        /// Brush put back on _blinkItem when blinking stops. It is refreshed each time a new blink
        /// run starts.
        /// </summary>
        private SolidColorBrush defBrush;

        /// <summary>
        /// Rebuilds the panel from SaveData. The saved mode picks the data entry and the combobox
        /// position. Speed and colors come from that entry, and LEDShowMode decides between a theme
        /// and the custom scheme. The theme handler runs before the scheme handler, and that order
        /// matters. The theme handler writes the theme number into LEDShowMode, and for Custom the
        /// scheme handler then sets it back to 1.
        /// </summary>
        public void UpdateGUIControl()
        {
            LightingData savedata = _headsetModel.SaveData;
            HeadsetLightingEnum mode = savedata.HeadsetLEDMode;
            // ColorShift and Blinking have no position in either effect list, so the mode is
            // replaced by whatever the combobox currently points at.
            if (mode == HeadsetLightingEnum.ColorShift || mode == HeadsetLightingEnum.Blinking)
            {
                mode = CurrentComboboxSelectEnum;
            }
            HeadsetLightingData animationData = savedata.HeadsetLightingDatas[mode];
            _currentEffectIndex = GetComboboxSelectIndex(mode);
            UpdateEffectInfoColor(savedata);
            (AnimationCombobox as ComboBoxMenuItem).MenuSelectedIndex = _currentEffectIndex;
            UpdateAnimationGUIByMode(_currentEffectIndex);
            InitDefaultGUI(animationData.LEDinterval,GetBrushFromHeadsetColor(animationData.LEDColors));

            // Values above 1 are read as a KbThemes value. Values of 1 or less fall back to the
            // custom scheme, with Galaxy kept as the theme to show if the user switches to Themes.
            if (animationData.LEDShowMode > 1)
            {
                CurrentEffect.Themes = (KeyboardLightingConsts.KbThemes)animationData.LEDShowMode;
                CurrentEffect.Scheme = KeyboardLightingConsts.KbColorScheme.Themes;
                ThemeButtonsVisible = true;
            }
            else
            {
                CurrentEffect.Themes = KeyboardLightingConsts.KbThemes.Galaxy;
                CurrentEffect.Scheme = KeyboardLightingConsts.KbColorScheme.Custom;
                ThemeButtonsVisible = false;
            }

            // Both collections exist only for headset types other than the two HP9 types. The
            // handlers are called even when the item is already checked, so saved data and the
            // preview are resynchronised.
            if (ThemeButtonCollection != null)
            {
                IMenuItem menuItem = ThemeButtonCollection.FirstOrDefault(x => x.MenuData.Equals(CurrentEffect.Themes.ToString()));
                if (menuItem != null)
                {
                    menuItem.MenuChecked = true;
                }
                OnThemesButtonClick(menuItem.MenuData);
            }    
            
            if (SchemeButtonCollection != null)
            {
                IMenuItem menuItem = SchemeButtonCollection.FirstOrDefault(x => x.MenuData.Equals(CurrentEffect.Scheme.ToString()));
                if (menuItem != null)
                {
                    menuItem.MenuChecked = true;
                }
                OnSchemeButtonClick(menuItem.MenuData);
            }
        }

        /// <summary>
        /// Maps a lighting mode to a combobox position. ColorShift and Blinking always map to 0.
        /// Other modes return their position in the list for this headset type, or -1 if the list
        /// does not hold the mode.
        /// </summary>
        public int GetComboboxSelectIndex(HeadsetLightingEnum lightingEnum)
        {
            if (lightingEnum == HeadsetLightingEnum.ColorShift || lightingEnum == HeadsetLightingEnum.Blinking)
            {
                return 0;
            }
            switch (_headsetModel.HeadseInfo.HeadsetType)
            {
                case OMENHeadsets.OMEN_HS_BLEMiniHP9:
                case OMENHeadsets.OMEN_HS_BLEMicHP9:
                    return _twoEffectList.IndexOf(lightingEnum);
                default:
                    return _fourEffectList.IndexOf(lightingEnum);
            }
        }

        /// <summary>
        /// Inverse of GetComboboxSelectIndex. An index past the end of the list yields Off. For
        /// example, index 4 on a four-effect headset, or index 2 on an HP9 type, gives Off.
        /// </summary>
        public HeadsetLightingEnum GetComboboxSelectEnum(int index)
        {
            List<HeadsetLightingEnum> effectList;
            switch (_headsetModel.HeadseInfo.HeadsetType)
            {
                case OMENHeadsets.OMEN_HS_BLEMiniHP9:
                case OMENHeadsets.OMEN_HS_BLEMicHP9:
                    effectList = _twoEffectList;
                    break;
                default:
                    effectList = _fourEffectList;
                    break;
            }

            if (index >= effectList.Count)
            {
                return HeadsetLightingEnum.Off;
            }
            return effectList[index];
        }

        /// <summary>
        /// Only the two HP9 types copy saved colors into effectInfos. Slots 0 and 1 take the colors
        /// saved for Off and Static, in the same order as _twoEffectList.
        /// </summary>
        private void UpdateEffectInfoColor(LightingData defData)
        {
            switch (_headsetModel.HeadseInfo.HeadsetType)
            {
                case OMENHeadsets.OMEN_HS_BLEMiniHP9:
                case OMENHeadsets.OMEN_HS_BLEMicHP9:
                    effectInfos[0].ColorArray = GetBrushFromHeadsetColor(defData.HeadsetLightingDatas[HeadsetLightingEnum.Off].LEDColors);
                    effectInfos[1].ColorArray = GetBrushFromHeadsetColor(defData.HeadsetLightingDatas[HeadsetLightingEnum.Static].LEDColors);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns each stored RGB triple into an opaque brush, keeping the list order. An empty
        /// input gives an empty list.
        /// </summary>
        private List<SolidColorBrush> GetBrushFromHeadsetColor(List<HeadSetRGBColor> listColor)
        {
            List<SolidColorBrush> listBrush = new List<SolidColorBrush>();
            foreach (var headsetcolor in listColor)
            {
                listBrush.Add(new SolidColorBrush(Color.FromRgb(headsetcolor.R, headsetcolor.G, headsetcolor.B)));
            }
            return listBrush;
        }

        /// <summary>
        /// Reverse-looks-up the speed from the saved interval. An interval missing from
        /// _ledSpeedMapping yields the enum's default value through FirstOrDefault. That speed's
        /// integer value is used as a position in SpeedButtonCollection. The color list needs at
        /// least one brush, because its first entry seeds the color picker.
        /// </summary>
        private void InitDefaultGUI(ushort tmpLEDSpeed,List<SolidColorBrush> listBrush)
        {
            LEDSpeed = _ledSpeedMapping.FirstOrDefault(x => x.Value == tmpLEDSpeed).Key;
            SpeedButtonCollection[(int)LEDSpeed].MenuChecked = true;
            effectInfos[_currentEffectIndex].ColorArray = listBrush;
            UpdateSelectedEditColor(0);

            string color = listBrush.First().ToString();
            UpdateColorPickerValue(color);
        }

        /// <summary>
        /// CancelAsync only requests a stop. The loop ends at its next cancellation check, but the
        /// original brush is restored at once.
        /// </summary>
        private void StopBackgroundWorker()
        {
            if (bkWork.IsBusy)
            {
                bkWork.CancelAsync();
                _blinkItem.MenuBackgroundBrush = defBrush;
            }
        }

        /// <summary>
        /// Starts or stops the blink preview. It acts only for
        /// AccessoryHeadsetLightingControlModel, always stops when no headset is attached, and
        /// treats any start request as a stop while the panel is hidden. Blinking starts only at
        /// combobox index 0 and only if the worker is idle, so repeated calls never start a second
        /// run.
        /// </summary>
        public void SetBlinkingAnimationStartStop(bool isStart)
        {
            if (!(_headsetModel is AccessoryHeadsetLightingControlModel accModel))
            {
                return;
            }
            if (!accModel.HeadsetAttached)
            {
                StopBackgroundWorker();
                return;
            }
            if (!DatacontextVisible)
            {
                isStart = false;
            }
            
            if (isStart)
            {
                if (_currentEffectIndex == 0 && !bkWork.IsBusy)
                {
                    // Captures the zone's current brush just before starting, so
                    // StopBackgroundWorker restores the color that was shown before blinking
                    // began.
                    defBrush = _blinkItem.MenuBackgroundBrush;
                    bkWork.RunWorkerAsync();
                }
            }
            else
            {
                StopBackgroundWorker();
            }
        }
        
        /// <summary>
        /// Converts the one-based slot number to a zero-based index. For example, "3" selects color
        /// index 2.
        /// </summary>
        private void OnAniAddDeleteBtnChecked(string obj)
        {
            int index = int.Parse(obj.ToString());
            --index;
            SetColorPickerEditColor(ChassisLightingConsts.PhaseButtonAction.Select, index);
        }

        private void OnAniAddColorClick(string obj)
        {
            SetColorPickerEditColor(ChassisLightingConsts.PhaseButtonAction.Add);
        }

        /// <summary>
        /// Converts the one-based slot number to a zero-based index before removing. For example,
        /// "1" removes the first color.
        /// </summary>
        private void OnAniDeleteClick(string obj)
        {
            int index = int.Parse(obj.ToString());
            --index;
            SetColorPickerEditColor(ChassisLightingConsts.PhaseButtonAction.Delete, index);
        }

        /// <summary>
        /// Runs only while the panel is visible. It moves the saved mode to the chosen entry, then
        /// reloads that entry's scheme, colors and speed, and refreshes the buttons and the
        /// preview. UpdateAnimationGUIByMode runs first, so blinking and visibility follow the new
        /// index before the data is loaded.
        /// </summary>
        private void OnComboboxSelectChanged(ComboBoxMenuItem obj)
        {
            if (!DatacontextVisible)
            {
                return;
            }
            _currentEffectIndex = obj.MenuSelectedIndex;
            UpdateAnimationGUIByMode(_currentEffectIndex);
            HeadsetLightingEnum lightingEnum = CurrentComboboxSelectEnum;
            _ = AudioDeviceCommandHelper.HeadsetLightingMapping[lightingEnum];
            _headsetModel.SaveData.HeadsetLEDMode = lightingEnum;
       
            HeadsetLightingData animationData = _headsetModel.SaveData.HeadsetLightingDatas[lightingEnum];
            // Mirrors the split used in UpdateGUIControl. LEDShowMode below 2 means custom colors
            // taken from the saved list, and anything else is a theme number.
            if (animationData.LEDShowMode < 2)
            {
                CurrentEffect.Scheme = KeyboardLightingConsts.KbColorScheme.Custom;
                ThemeButtonsVisible = false;
                CurrentEffect.ColorArray = GetBrushFromHeadsetColor(animationData.LEDColors);
            }
            else
            {
                CurrentEffect.Themes = (KeyboardLightingConsts.KbThemes)animationData.LEDShowMode;
                CurrentEffect.Scheme = KeyboardLightingConsts.KbColorScheme.Themes;
                ThemeButtonsVisible = true;
            }
            
            UpdateSelectedEditColor(0);
            LEDSpeed = _ledSpeedMapping.FirstOrDefault(x => x.Value == animationData.LEDinterval).Key;
            
            UpdateCommonBtnAndAnimation();

            // Only speaker models re-check the theme and scheme buttons here. This path expects
            // both collections to exist and to hold an item that matches.
            if (_headsetModel is AccessorySpeakerLightingControlModel)
            {
                ThemeButtonCollection.FirstOrDefault(x => x.MenuData.Equals(CurrentEffect.Themes.ToString())).MenuChecked = true;
                SchemeButtonCollection.FirstOrDefault(x => x.MenuData.Equals(CurrentEffect.Scheme.ToString())).MenuChecked = true;
            }
        }

        /// <summary>
        /// Resets every visibility flag to the non-audio layout and restarts blinking, then
        /// switches to the audio layout if the chosen entry's text is the Audio label. Blinking is
        /// requested first and then stopped in the audio case, so the worker can start briefly at
        /// index 0 only. The add/delete slots are hidden only for the BLEMiniHP9 type.
        /// </summary>
        private void UpdateAnimationGUIByMode(int comboxIdx)
        {
            AddDelColorButtonsVisible = true;
            OtherSettingVisible = true;
            HeadsetLightingTipButton.MenuVisibility = false;
            HeadsetLightingTip.MenuVisibility = false;
            _blinkItem.MenuVisibility = true;
            SetBlinkingAnimationStartStop(true);
            if ((AnimationCombobox as ComboBoxMenuItem).MenuItemsSource[comboxIdx].MenuName.Equals(Properties.Resources.Text_Audio))
            {
                if (_headsetModel.HeadseInfo.HeadsetType == OMENHeadsets.OMEN_HS_BLEMiniHP9)
                {
                    AddDelColorButtonsVisible = false;
                }
                OtherSettingVisible = false;
                HeadsetLightingTipButton.MenuVisibility = true;
                SetBlinkingAnimationStartStop(false);
                _blinkItem.MenuVisibility = false;
            }
        }

        /// <summary>
        /// Add appends the red brush from application resources and selects the new last color.
        /// Delete removes the color at index and selects the new last color. For example, with
        /// three colors, deleting slot "2" removes index 1 and selects index 1. Select only updates
        /// the delete-button visibility. Only Add and Delete persist the colors and refresh.
        /// </summary>
        private void SetColorPickerEditColor(ChassisLightingConsts.PhaseButtonAction act,int index = -1)
        {
            switch (act) 
            {
                case ChassisLightingConsts.PhaseButtonAction.Add:
                    CurrentEffect.ColorArray.Add(Application.Current.Resources["RedColor"] as SolidColorBrush);
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                    break;
                case ChassisLightingConsts.PhaseButtonAction.Delete:
                    CurrentEffect.ColorArray.RemoveAt(index);
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                    break;
                case ChassisLightingConsts.PhaseButtonAction.Select:
                    UpdateDeleteBtnVisibility(AddDelColorButtonCollection[index] as KBLightingAniMenuItem, index);
                    break;
            }
            if (act == ChassisLightingConsts.PhaseButtonAction.Add || act == ChassisLightingConsts.PhaseButtonAction.Delete)
            {
                UpdateSaveDataLEDColors();
                UpdateCommonBtnAndAnimation();
            }
        }

        /// <summary>
        /// Applies a picked color to the checked slot. The slot's position in
        /// AddDelColorButtonCollection is used as the index into ColorArray, so the slots and
        /// colors must stay in the same order. One slot must be checked.
        /// </summary>
        private void UpdateAddDelColorButton(SolidColorBrush brush)
        {
            KBLightingAniMenuItem kbLightingAniMenuItem = AddDelColorButtonCollection.FirstOrDefault(y => y.MenuChecked) as KBLightingAniMenuItem;
            kbLightingAniMenuItem.MenuBackgroundBrush = brush;
            CurrentEffect.ColorArray[AddDelColorButtonCollection.IndexOf(kbLightingAniMenuItem)] = brush;
            
            UpdateSaveDataLEDColors();
            UpdateCommonBtnAndAnimation();
        }

        /// <summary>
        /// Replaces the whole saved color list for the current combobox entry with the current
        /// colors, in the same order, rather than editing single items.
        /// </summary>
        private void UpdateSaveDataLEDColors()
        {
            List<HeadSetRGBColor> colorstoSave = new List<HeadSetRGBColor>();
            foreach (var color in CurrentEffect.ColorArray)
            {
                colorstoSave.Add(AudioDeviceCommandHelper.BrushToHeadSetRGBColor(color));
            }
            _headsetModel.SaveData.HeadsetLightingDatas[CurrentComboboxSelectEnum].LEDColors = colorstoSave;
        }
        /// <summary>
        /// Pushes the saved mode to the preview. Off hides and stops it. Any other mode clears the
        /// colors and copies speed, theme and scheme. The colors come from the custom list or from
        /// the model's ThemeColorTable, and then the preview starts.
        /// </summary>
        public void UpdateGUIAnimation()
        {
            if (GUIAnimation == null)
            {
                return;
            }
            HeadsetLightingEnum mode = _headsetModel.SaveData.HeadsetLEDMode;
            GUIAnimation.AnimationEffectType = AudioDeviceCommandHelper.HeadsetLightingMapping[mode];
            if (mode == HeadsetLightingEnum.Off)
            {
                GUIAnimation.AnimationVisibility = false;
                GUIAnimation.StopAnimation();
                return;
            }
            GUIAnimation.AnimationColorList.Clear();
            // A numeric cast between two LedRunSpeed enums from different namespaces, so the two
            // enums must share values.
            GUIAnimation.AnimationSpeed = (Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LedRunSpeed)LEDSpeed;
            GUIAnimation.AnimationThemes = CurrentEffect.Themes;
            GUIAnimation.AnimationScheme = CurrentEffect.Scheme;
        
            if (CurrentEffect.Scheme == KeyboardLightingConsts.KbColorScheme.Custom)
            {
                foreach (SolidColorBrush brush in CurrentEffect.ColorArray)
                {
                    GUIAnimation.AnimationColorList.Add(brush.ToString());
                }
            }
            else
            {
                foreach (string color in _headsetModel.ThemeColorTable[CurrentEffect.Themes])
                {
                    GUIAnimation.AnimationColorList.Add(color);
                }
            }
            GUIAnimation.AnimationVisibility = true;
            GUIAnimation.StartAnimation();
        }

        /// <summary>
        /// The basic and advanced picker buttons share one group name, so checking one unchecks the
        /// other. Basic starts checked.
        /// </summary>
        private IMenuItem GetColorPickerBasicBtn(string groupName)
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Basic,
                MenuCommand = ColorPickerClickCommand,
                MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = groupName,
            };
        }

        private IMenuItem GetColorPickerAdvBtn(string groupName)
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Advanced,
                MenuCommand = ColorPickerClickCommand,
                MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = groupName
            };
        }

        /// <summary>
        /// One button per entry in ColorPickerConsts.ColorList. The color string is kept in
        /// MenuData so that OnBasicColorButtonClick can parse it back into a brush.
        /// </summary>
        private ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName)
        {
            ObservableCollection<IMenuItem> menuItemList = new ObservableCollection<IMenuItem>();
            foreach (string color in ColorPickerConsts.ColorList)
            {
                menuItemList.Add(new ColorPickerMenuItem()
                {
                    MenuColor = (SolidColorBrush)IXVEVO.Omen.Core.UI.Common.Converter.KBAdvColorConverter.conv.ConvertFromString(color),
                    MenuCommand = KBColorButtonClickCommand,
                    MenuData = color,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = groupName,
                });
            }
            return menuItemList;
        }

        /// <summary>
        /// The base handler runs first, so HueThumbColor already reflects the new slider value when
        /// it is written to the checked slot and saved.
        /// </summary>
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnHueValueChanged(obj);
            UpdateAddDelColorButton(HueThumbColor);
        }

        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnBrightValueChanged(obj);
            UpdateAddDelColorButton(HueThumbColor);
        }
        
        /// <summary>
        /// Enables or disables the first and last common buttons together from the model's status,
        /// then refreshes the preview. CommonButtonCollection must hold at least one item.
        /// </summary>
        private void UpdateCommonBtnAndAnimation()
        {
            var btnEnabled = _headsetModel.GetCommonBtnStatus();
            CommonButtonCollection.First().MenuEnabled = btnEnabled;
            CommonButtonCollection.Last().MenuEnabled = btnEnabled;
            UpdateGUIAnimation();
        }

        /// <summary>
        /// The string comes from a swatch's MenuData and is parsed with the same converter used to
        /// build that swatch.
        /// </summary>
        private void OnBasicColorButtonClick(string obj)
        {
            SolidColorBrush newColor = (SolidColorBrush)IXVEVO.Omen.Core.UI.Common.Converter.KBAdvColorConverter.conv.ConvertFromString(obj);
            UpdateAdvanceColor(newColor);
        }

        /// <summary>
        /// Splits the color into HSL. Saturation is stored before hue and brightness are assigned.
        /// If either hue or brightness differs from the current slider values, only those values
        /// are set. If both already match, there is no slider change, so the color is written to
        /// the slot directly.
        /// </summary>
        private void UpdateAdvanceColor(SolidColorBrush newColor)
        {
            _saturationValue = KBAdvColorConverter.ConvertRGBtoHSL(newColor.Color.R, newColor.Color.G, newColor.Color.B, SharedLightingConsts.HSL.Saturation);

            double hue = KBAdvColorConverter.ConvertRGBtoHSL(newColor.Color.R, newColor.Color.G, newColor.Color.B, SharedLightingConsts.HSL.Hue);
            double bright = KBAdvColorConverter.ConvertRGBtoHSL(newColor.Color.R, newColor.Color.G, newColor.Color.B, SharedLightingConsts.HSL.Brightness);

            if (HueValue != hue || BrightValue != bright)
            {
                HueValue = hue;
                BrightValue = bright;
            }
            else
            {
                UpdateAddDelColorButton(newColor);
            }
        }
        
        private DelegateCommand<string> _themesMenuClickCommand;
        public DelegateCommand<string> ThemesMenuClickCommand => _themesMenuClickCommand ??
                                                                 (_themesMenuClickCommand =
                                                                     new DelegateCommand<string>(
                                                                         OnThemesButtonClick));

        /// <summary>
        /// Parses a KbThemes name and saves its integer as LEDShowMode for the current combobox
        /// entry. That is the same number the load paths later cast back to a theme.
        /// </summary>
        private void OnThemesButtonClick(string obj)
        {
            IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes theme = (IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes)Enum.Parse(typeof(IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes), obj);
            CurrentEffect.Themes = theme;
            _headsetModel.SaveData.HeadsetLightingDatas[CurrentComboboxSelectEnum].LEDShowMode = (int)theme;
            UpdateCommonBtnAndAnimation();
        }
        
        /// <summary>
        /// Four theme buttons in one radio group, with Galaxy checked first. MenuData holds the
        /// KbThemes name parsed by OnThemesButtonClick.
        /// </summary>
        private ObservableCollection<IMenuItem> GetThemeButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem()
                {
                    MenuName = Resources.Text_Galaxy,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes.Galaxy.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = true,
                    MenuVisibility = true,
                    MenuGroupName = "ViperAniThemes",
                },
                new KBLightingMenuItem()
                {
                    MenuName = Resources.Text_Volcano,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes.Volcano.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "ViperAniThemes",
                },
                new KBLightingMenuItem()
                {
                    MenuName = Resources.Text_Jungle,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes.Jungle.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "ViperAniThemes",
                },
                new KBLightingMenuItem()
                {
                    MenuName = Resources.Text_Ocean,
                    MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbThemes.Ocean.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "ViperAniThemes",
                },
            };
        }
        
        private DelegateCommand<string> _schemeButtonClickCommand;
        public DelegateCommand<string> SchemeButtonClickCommand =>
            _schemeButtonClickCommand ?? (_schemeButtonClickCommand =
                new DelegateCommand<string>(OnSchemeButtonClick));

        /// <summary>
        /// Shows the theme buttons only for the Themes scheme, saves LEDShowMode, then reloads
        /// speed and colors from the saved entry and refreshes. The load paths read any value below
        /// 2 as Custom and larger values as a theme, so these two branches must keep that split.
        /// </summary>
        private void OnSchemeButtonClick(string obj)
        {
            IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbColorScheme scheme = (IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbColorScheme)Enum.Parse(typeof(IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbColorScheme), obj);
            ThemeButtonsVisible = scheme == IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbColorScheme.Themes;
            CurrentEffect.Scheme = scheme;
            HeadsetLightingData animationData = _headsetModel.SaveData.HeadsetLightingDatas[CurrentComboboxSelectEnum];
            // When selected Custom we have to set LEDShowMode to 1
            if (scheme == IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbColorScheme.Custom)
            {
                animationData.LEDShowMode = 1;
            }
            else
            {
                animationData.LEDShowMode = (int) CurrentEffect.Themes;
            }

            InitDefaultGUI(animationData.LEDinterval, GetBrushFromHeadsetColor(animationData.LEDColors));
            UpdateCommonBtnAndAnimation();
        }
        /// <summary>
        /// Two scheme buttons in one radio group, with Themes checked first. MenuData holds the
        /// KbColorScheme name parsed by OnSchemeButtonClick.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSchemeButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem()
                {
                    MenuName = Resources.Text_Theme,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbColorScheme.Themes.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = true,
                    MenuGroupName = "HeadsetColorScheme",
                },
                new KBLightingMenuItem()
                {
                    MenuName = Resources.Text_Custom,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.KbColorScheme.Custom.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "HeadsetColorScheme",
                },
            };
        }
        
        /// <summary>
        /// Milliseconds per step for each speed. A lower number means a faster animation. LEDSpeed
        /// uses it forwards, InitDefaultGUI and OnComboboxSelectChanged use it backwards, and each
        /// interval must stay unique for the reverse lookup to work. For example, Fast gives 500,
        /// and each blink color then stays shown for half a second.
        /// </summary>
        private static readonly Dictionary<IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed, ushort> _ledSpeedMapping = new()
        {
            { IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed.Slow, 1350 },
            { IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed.Medium, 1000 },
            { IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.LedRunSpeed.Fast, 500 }
        };
    }
}
