/*
 * Drives the Typhon color picker panel. It builds fixed menu button collections for four stage
 * buttons, treble and bass, four system vitals modes and two gradient presets, and turns each
 * button's command into a typed event published through CommonColorPickerEvents. Incoming
 * CommonColorPickerData messages arrive in ReceivedData, which updates the color, speed, labels,
 * visibility flags and checked buttons from them. Commands are created lazily, so the collection
 * builders called from the constructor can attach them. CurrentSystemMode and CurrentSystemPreset
 * are shared state: the button handlers and the refresh path both write them, and each published
 * SystemVitalInfo carries the pair.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.Core.Common.Events;
using Prism.Regions;
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.TyphonLightingModule.Properties;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    public class TyphonColorPickerControlViewModel : BasicAdvColorPickerControlViewModel
    {
        #region Properties and ctor
        // speed buttons
        private string _speedMenuLabel;
        /// <summary>
        /// The four speed labels are filled in only by the initColorPickerData message. Each label
        /// keeps its current text when the message carries null.
        /// </summary>
        public string SpeedMenuLabel
        {
            get { return _speedMenuLabel; }
            set { SetProperty(ref _speedMenuLabel, value); }
        }
        private string _slowMenuLabel;
        public string SlowMenuLabel
        {
            get { return _slowMenuLabel; }
            set { SetProperty(ref _slowMenuLabel, value); }
        }
        private string _mediumMenuLabel;
        public string MediumMenuLabel
        {
            get { return _mediumMenuLabel; }
            set { SetProperty(ref _mediumMenuLabel, value); }
        }
        private string _fastMenuLabel;
        public string FastMenuLabel
        {
            get { return _fastMenuLabel; }
            set { SetProperty(ref _fastMenuLabel, value); }
        }
        private KeyboardLightingConsts.LedRunSpeed _speed;
        public KeyboardLightingConsts.LedRunSpeed Speed
        {
            get { return _speed; }
            // Publish runs on every assignment, not only when SetProperty records a change.
            // Assigning the same speed again still sends a speed event to subscribers.
            set
            {
                SetProperty(ref _speed, value);
                CommonColorPickerEvents<KeyboardLightingConsts.LedRunSpeed>.Instance.Publish(_speed);
            }
        }

        //Visibilities
        private bool _otherSettingVisible;    //speed, stage control
        /// <summary>
        /// Like the flags below, this starts from the constructor's defaults. A Visibility message
        /// then overwrites eight of these flags together; SizeSettingVisible is not among them and
        /// is set nowhere in this class.
        /// </summary>
        public bool OtherSettingVisible
        {
            get
            { return _otherSettingVisible; }

            set
            { SetProperty(ref _otherSettingVisible, value); }
        }

        private bool _sizeSettingVisible;//brush size 
        public bool SizeSettingVisible
        {
            get
            { return _sizeSettingVisible; }

            set
            { SetProperty(ref _sizeSettingVisible, value); }
        }
        private bool _basicAdvColorPickerVisible;//basic & advanced colorpicker visibility
        public bool BasicAdvColorPickerVisible
        {
            get
            { return _basicAdvColorPickerVisible; }

            set
            { SetProperty(ref _basicAdvColorPickerVisible, value); }
        }
        private bool _systemVitalsThemeButtonsVisible; //gradient group visibility 
        public bool SystemVitalsThemeButtonsVisible
        {
            get
            { return _systemVitalsThemeButtonsVisible; }

            set
            { SetProperty(ref _systemVitalsThemeButtonsVisible, value); }
        }
        private bool _innerBasicAdvBtnVisible; // Basic & Advanced buttons visibility from customer color picker
        public bool InnerBasicAdvBtnVisible
        {
            get
            {
                return _innerBasicAdvBtnVisible;
            }

            set
            {
                SetProperty(ref _innerBasicAdvBtnVisible, value);
            }
        }
        private bool _outterBasicAdvBtnVisible;// Basic & Advanced buttons visibility from outside custom color picker
        /// <summary>
        /// The constructor starts with the inner Basic/Advanced buttons shown and these outer ones
        /// hidden. After that, only a Visibility message changes either flag.
        /// </summary>
        public bool OutterBasicAdvBtnVisible
        {
            get
            {
                return _outterBasicAdvBtnVisible;
            }

            set
            {
                SetProperty(ref _outterBasicAdvBtnVisible, value);
            }
        }

        private bool _systemVitalsSchemeButtonsVisible;//system vitals group visibility, this is for SO 
        public bool SystemVitalsSchemeButtonsVisible
        {
            get
            {
                return _systemVitalsSchemeButtonsVisible;
            }

            set
            {
                SetProperty(ref _systemVitalsSchemeButtonsVisible, value);
            }
        }

        private bool _schemeButtonsVisible; //cheme group visibility

        public bool SchemeButtonsVisible
        {
            get
            {
                return _schemeButtonsVisible;
            }

            set
            {
                SetProperty(ref _schemeButtonsVisible, value);
            }
        }
        //collections
        private ObservableCollection<IMenuItem> _schemeButtonCollection;
        /// <summary>
        /// Holds Treble at index 0 and Bass at index 1. The TrebleBass message checks buttons by
        /// those positions, so the builder's order must stay as it is.
        /// </summary>
        public ObservableCollection<IMenuItem> SchemeButtonCollection
        {
            get
            { return _schemeButtonCollection; }

            set
            { SetProperty(ref _schemeButtonCollection, value); }
        }

        private ObservableCollection<IMenuItem> _systemVitalsScheme_Collection; //SO Scheme collection for system vitals, CPU, GPU....
        /// <summary>
        /// Item order is CPU usage, CPU temperature, GPU usage, GPU temperature. It must match the
        /// indexes in SelectSystemModeTable, because RefreshSystemVitalsButton checks a button by
        /// the index taken from that table.
        /// </summary>
        public ObservableCollection<IMenuItem> SystemVitalsScheme_Collection
        {
            get
            {
                return _systemVitalsScheme_Collection;
            }

            set
            {
                SetProperty(ref _systemVitalsScheme_Collection, value);
            }
        }

        private ObservableCollection<IMenuItem> _systemVitalsTheme_Collection; //SO Theme collection for system vitals, gt1, gt3...
        /// <summary>
        /// Index 0 holds the Preset2 gradient and index 1 holds Preset5. RefreshSystemVitalsButton
        /// relies on these positions when it checks a theme button.
        /// </summary>
        public ObservableCollection<IMenuItem> SystemVitalsTheme_Collection
        {
            get
            {
                return _systemVitalsTheme_Collection;
            }

            set
            {
                SetProperty(ref _systemVitalsTheme_Collection, value);
            }
        }

        private bool _addDelColorButtonsVisible; //add/delete button group visibility

        public bool AddDelColorButtonsVisible
        {
            get
            {
                return _addDelColorButtonsVisible;
            }

            set
            { SetProperty(ref _addDelColorButtonsVisible, value); }
        }

        private ObservableCollection<IMenuItem> _addDelColorButtonCollection; //Zone adding delete button menu

        /// <summary>
        /// Four stage buttons. RefreshStageButton walks this collection by index and reads
        /// brushes[i] for each item, so a brush array it is given needs at least this many entries.
        /// </summary>
        public ObservableCollection<IMenuItem> AddDelColorButtonCollection
        {
            get
            {
                return _addDelColorButtonCollection;
            }

            set
            {
                SetProperty(ref _addDelColorButtonCollection, value);
            }
        }

        //Commands
        private DelegateCommand<string> _aniAddDeleteColorCheckedCommand;
        /// <summary>
        /// Created on first read and reused after that. The constructor's builder calls read this
        /// getter, so each menu item is bound to the same command object.
        /// </summary>
        public DelegateCommand<string> AniAddDeleteColorCheckedCommand
        {
            get
            { return _aniAddDeleteColorCheckedCommand ?? (_aniAddDeleteColorCheckedCommand = new DelegateCommand<string>(OnAniAddDeleteBtnChecked)); }
        }

        private DelegateCommand<string> _schemeButtonClickedCommand;
        public DelegateCommand<string> SchemeButtonClickedCommand
        {
            get
            { return _schemeButtonClickedCommand ?? (_schemeButtonClickedCommand = new DelegateCommand<string>(OnSchemeBtnChecked)); }
        }

        private DelegateCommand<string> _systemVitalSchemeButtonClickedCommand; // handle system vitals button clicked event
        public DelegateCommand<string> SystemVitalSchemeButtonClickedCommand
        {
            get { return _systemVitalSchemeButtonClickedCommand ?? (_systemVitalSchemeButtonClickedCommand = new DelegateCommand<string>(OnSystemVitalSchemeChecked)); }
        }

        private DelegateCommand<string> _systemVitalThemeButtonClickedCommand; // handle system vitals theme button clicked event
        public DelegateCommand<string> SystemVitalThemeButtonClickedCommand
        {
            get { return _systemVitalThemeButtonClickedCommand ?? (_systemVitalThemeButtonClickedCommand = new DelegateCommand<string>(OnSystemVitalThemeChecked)); }
        }

        //Get CPU GPU Utilization Temp
        private SystemVitals _currentSystemMode;
        /// <summary>
        /// Written by a scheme button click or by incoming data. A click also publishes the value
        /// with the current preset; incoming data updates it without publishing.
        /// </summary>
        public SystemVitals CurrentSystemMode
        {
            get
            { return _currentSystemMode; }

            set
            { SetProperty(ref _currentSystemMode, value); }
        }

        private SystemVitalsPreset _currentSystemPreset;
        /// <summary>
        /// The gradient preset paired with CurrentSystemMode. It is changed by a theme button click
        /// or by incoming data, in the same way as the mode.
        /// </summary>
        public SystemVitalsPreset CurrentSystemPreset
        {
            get
            { return _currentSystemPreset; }

            set
            { SetProperty(ref _currentSystemPreset, value); }
        }
        /// <summary>
        /// Maps each vitals mode to its button's position in SystemVitalsScheme_Collection. A mode
        /// missing from this table makes the dictionary lookup in RefreshSystemVitalsButton throw.
        /// </summary>
        private Dictionary<SystemVitals, int> SelectSystemModeTable;
        #endregion Properties...
        /// <summary>
        /// The payload published on a vitals scheme or theme click. Both fields hold their type's
        /// default value until GetCurrentSystemData fills them.
        /// </summary>
        public class SystemVitalInfo
        {
            public SystemVitalsPreset Preset = new SystemVitalsPreset();
            public SystemVitals Mode = new SystemVitals();
        }

        /// <summary>
        /// Returns a new snapshot on each call, so every published event carries the mode and
        /// preset as they stood at the moment of that click.
        /// </summary>
        private SystemVitalInfo GetCurrentSystemData()
        {
            return new SystemVitalInfo
            {
                Preset = _currentSystemPreset,
                Mode = _currentSystemMode
            };
        }
        /// <summary>
        /// Fills the lookup table and the button collections, wires the slider commands, and then
        /// sets the starting visibility. The color picker, the speed/stage settings and the
        /// add/delete buttons start visible; the treble/bass and both system vitals groups start
        /// hidden.
        /// </summary>
        public TyphonColorPickerControlViewModel(IRegionManager regionManager)
            :base(regionManager)
        {
            SelectSystemModeTable = new Dictionary<SystemVitals, int>()
            {
                {SystemVitals.CpuUtilization, 0},
                {SystemVitals.CpuTemperature, 1},
                {SystemVitals.GpuUtilization, 2},
                {SystemVitals.GpuTemperature, 3},
            };
            ColorButtonCollection = GetColorButtonCollection("BasicColorBtn");
            ColorPickerBasicBtn = GetColorPickerBasicBtn("BasicAdvButton");
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn("BasicAdvButton");
            // These builders read the lazy command getters, which creates the commands here and
            // binds them to the new menu items.
            AddDelColorButtonCollection = GetAniAddDelColorButtonCollection();
            SchemeButtonCollection = GetSchemeButtonCollection();
            SystemVitalsScheme_Collection = GetSystemVitalsSchemeButtonCollection();
            SystemVitalsTheme_Collection = GetSystemVitalsGradientButtonCollection();
            VisibilityBasic = Visibility.Visible;
            // Slider value changes are routed to the brightness and hue handlers.
            BrightValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnBrightValueChanged);
            HueValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnHueValueChanged);
            BasicAdvColorPickerVisible = true;
            OtherSettingVisible = true; // advanced setting visibility = true
            AddDelColorButtonsVisible = true;

            SchemeButtonsVisible = false;
            SystemVitalsThemeButtonsVisible = false;
            SystemVitalsSchemeButtonsVisible = false;
            InnerBasicAdvBtnVisible = true;
            OutterBasicAdvBtnVisible = false;
        }

        #region Events handler
        //event handlers
        private void ColorButtonClick(string obj)
        {
            _color = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            CommonColorPickerEvents<System.Windows.Media.SolidColorBrush>.Instance.Publish(_color);
        }
        /// <summary>
        /// MenuData holds "1" to "4" from GetAniAddDelColorButtonCollection, and the parsed number
        /// is published as the zone id. For example, stage button 3 publishes the int 3. Text that
        /// is not a number makes int.Parse throw.
        /// </summary>
        private void OnAniAddDeleteBtnChecked(string obj)
        {
            int zoneId = int.Parse(obj.ToString());
            CommonColorPickerEvents<int>.Instance.Publish(zoneId);
        }

        private void OnSchemeBtnChecked(string obj)
        {
            // Only the exact string "Treble" selects Treble; every other value, including "Bass",
            // selects Bass.
            AudioTrebleBass schemeType = obj == "Treble" ? AudioTrebleBass.Treble : AudioTrebleBass.Bass;
            CommonColorPickerEvents<AudioTrebleBass>.Instance.Publish(schemeType);
        }

        /// <summary>
        /// MenuData is an enum member name made by ToString in the builder, so Enum.Parse turns it
        /// back into the member. For example, "GpuTemperature" sets CurrentSystemMode to
        /// GpuTemperature, and the published snapshot pairs it with the unchanged
        /// CurrentSystemPreset. A name that is not a member makes Enum.Parse throw.
        /// </summary>
        private void OnSystemVitalSchemeChecked(string obj)
        {
            CurrentSystemMode = (SystemVitals)System.Enum.Parse(typeof(SystemVitals), obj);
            CommonColorPickerEvents<SystemVitalInfo>.Instance.Publish(GetCurrentSystemData()); //send from cell to typhon red white color picker, trigger picker event handler
        }

        private void OnSystemVitalThemeChecked(string obj)
        {
            // Does the same for the theme buttons. "Preset5" sets CurrentSystemPreset to Preset5
            // and publishes it together with the current mode.
            CurrentSystemPreset = (SystemVitalsPreset)System.Enum.Parse(typeof(SystemVitalsPreset), obj);
            CommonColorPickerEvents<SystemVitalInfo>.Instance.Publish(GetCurrentSystemData());
        }
        #endregion Events handler

        #region Privates
        /// <summary>
        /// A null array returns early and leaves the stage colors unchanged. Otherwise button i
        /// gets brushes[i] as its background. The cast holds because
        /// GetAniAddDelColorButtonCollection creates only KBLightingAniMenuItem objects.
        /// </summary>
        private void RefreshStageButton(SolidColorBrush[] brushes)
        {
            if (brushes == null)
            {
                return;
            }

            for (int i = 0; i < AddDelColorButtonCollection.Count; i++)
            {
                ((KBLightingAniMenuItem)AddDelColorButtonCollection[i]).MenuBackgroundBrush = brushes[i];
            }
        }
        /// <summary>
        /// Sets the mode and preset through their properties, which publish nothing, so refreshing
        /// from incoming data sends no event back. Only the matching buttons are set to checked;
        /// nothing in this method unchecks the others.
        /// </summary>
        private void RefreshSystemVitalsButton(CommonColorPickerData data)
        {
            CurrentSystemMode = (SystemVitals)data.SystemVitalMode;
            CurrentSystemPreset = (SystemVitalsPreset)data.SystemVitalPreset;
            // The table turns the mode into a button position. For example, GpuUtilization maps to
            // 2, which checks the third button, GPU usage.
            SystemVitalsScheme_Collection[SelectSystemModeTable[CurrentSystemMode]].MenuChecked = true;
            var index = 0;
            // Only two theme buttons exist. Preset5 maps to index 1, and Preset2 or any other
            // preset maps to index 0.
            if (CurrentSystemPreset == SystemVitalsPreset.Preset5)
            {
                index = 1;
            }
            SystemVitalsTheme_Collection[index].MenuChecked = true;
        }
        private ObservableCollection<IMenuItem> GetSystemVitalsGradientButtonCollection()
        {
            // MenuData holds the preset names that OnSystemVitalThemeChecked parses back. Both
            // buttons start unchecked until RefreshSystemVitalsButton checks one.
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Gradient1,
                    MenuImage = "/IXVEVO.Omen.TyphonLightingModule;component/Assets/new_gradient-1.png",
                    MenuCommand = SystemVitalThemeButtonClickedCommand,
                    MenuData = SystemVitalsPreset.Preset2.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TyphonLightingSystemVitalsThemes"
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Gradient2,
                    MenuImage = "/IXVEVO.Omen.TyphonLightingModule;component/Assets/new_gradient-2.png",//GT6
                    MenuCommand = SystemVitalThemeButtonClickedCommand,
                    MenuData = SystemVitalsPreset.Preset5.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TyphonLightingSystemVitalsThemes"
                }
            };
        }
        private ObservableCollection<IMenuItem> GetSystemVitalsSchemeButtonCollection()
        {
            // CPU usage starts checked. Each MenuData is the enum name that
            // OnSystemVitalSchemeChecked parses back into CurrentSystemMode.
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_CpuUsage,
                    MenuCommand = SystemVitalSchemeButtonClickedCommand,
                    MenuData = SystemVitals.CpuUtilization.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = true,
                    MenuGroupName = "TyphonLightingSystemVitalScheme"
                },
                new KBLightingMenuItem
                {
                    MenuName =Resources.Text_CPUTemperature,
                    MenuCommand = SystemVitalSchemeButtonClickedCommand,
                    MenuData = SystemVitals.CpuTemperature.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TyphonLightingSystemVitalScheme",
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_GpuUsage,
                    MenuCommand = SystemVitalSchemeButtonClickedCommand,
                    MenuData = SystemVitals.GpuUtilization.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TyphonLightingSystemVitalScheme",
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_GPUTemperature,
                    MenuCommand = SystemVitalSchemeButtonClickedCommand,
                    MenuData = SystemVitals.GpuTemperature.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TyphonLightingSystemVitalScheme",
                },
            };
        }
        // Scheme Button Groups
        private ObservableCollection<IMenuItem> GetSchemeButtonCollection()
        {
            // Treble starts checked. The MenuData strings "Treble" and "Bass" are what
            // OnSchemeBtnChecked compares against.
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_TrebleCapital,
                    MenuCommand = SchemeButtonClickedCommand,
                    MenuData = "Treble",
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = true,
                    MenuGroupName = "TyphonLightingAniColorScheme",
                },
                new KBLightingMenuItem
                {
                    MenuName =Resources.Text_BassCapital,
                    MenuCommand = SchemeButtonClickedCommand,
                    MenuData = "Bass",
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "TyphonLightingAniColorScheme",
                },
            };
        }

        // add/delete Button Groups
        public ObservableCollection<IMenuItem> GetAniAddDelColorButtonCollection()
        {
            // Four stage buttons carrying MenuData "1" to "4", which OnAniAddDeleteBtnChecked
            // parses into zone ids. The first button starts checked, and each item carries both a
            // delete icon and an add-color icon.
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingAniMenuItem
                {
                    MenuName = Resources.Text_1,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuData = "1",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuGroupName = "TyphonAniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                    MenuChecked = true,
                },
                new KBLightingAniMenuItem
                {
                    MenuName =Resources.Text_2,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuData = "2",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuGroupName = "TyphonAniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
                new KBLightingAniMenuItem
                {
                    MenuName = Resources.Text_3,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuData = "3",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuGroupName = "TyphonAniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
                new KBLightingAniMenuItem
                {
                    MenuName =Resources.Text_4,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuData = "4",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuGroupName = "TyphonAniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
                },
            };
        }
        #endregion Privates

        protected override void ReceivedData(CommonColorPickerData data)
        {
            // Dispatches on the message text. A message that matches no case falls through to
            // default and is ignored.
            switch (data.Message)
            {
                case "initColorPickerData":
                    // The ?? fallbacks keep the current value whenever the message leaves a field
                    // null. BorderWidth and BorderHeight are copied as they are, with no fallback.
                    _color = data.Color ?? _color;
                    ColorButtonCollection = data.ColorButtonCollection ?? ColorButtonCollection;
                    ColorPickerBasicBtn = data.ColorPickerBasicBtn ?? ColorPickerBasicBtn;
                    ColorPickerAdvancedBtn = data.ColorPickerAdvancedBtn ?? ColorPickerAdvancedBtn;
                    ColorPickerBasicColorLabel = data.ColorPickerBasicColorLabel ?? ColorPickerBasicColorLabel;
                    HueSliderImage = data.HueSliderImage ?? HueSliderImage;
                    BrightSliderImage = data.BrightSliderImage ?? BrightSliderImage;
                    BorderWidth = data.BorderWidth;
                    BorderHeight = data.BorderHeight;
                    LabelHue = data.LabelHue ?? LabelHue;
                    LabelBright = data.LabelBright ?? LabelBright;

                    // This goes through the Speed setter, so the speed is published again even
                    // when the value did not change.
                    Speed = data.Speed ?? Speed;
                    SpeedMenuLabel = data.SpeedMenuLabel ?? SpeedMenuLabel;
                    SlowMenuLabel = data.SlowMenuLabel ?? SlowMenuLabel;
                    MediumMenuLabel = data.MediumMenuLabel ?? MediumMenuLabel;
                    FastMenuLabel = data.FastMenuLabel ?? FastMenuLabel;

                    // The basic and advanced button names are assigned without a fallback, so a
                    // null label in the message replaces the current name.
                    ColorPickerBasicBtn.MenuName = data.LabelBasic;
                    ColorPickerAdvancedBtn.MenuName = data.LabelAdvanced;

                    // Stage colors and vitals buttons are refreshed after the fields above are
                    // set, and UpdateColorPickerValue runs last, after _color has been replaced.
                    // The vitals refresh requires the message's mode to be present in
                    // SelectSystemModeTable.
                    RefreshStageButton(data.StageButtonColor);
                    RefreshSystemVitalsButton(data);
                    UpdateColorPickerValue();
                    break;

                // Changes only the color and refreshes the picker; all other state is left alone.
                case "ColorTransfer":
                    _color = data.Color ?? _color;
                    UpdateColorPickerValue();
                    break;

                // When the message carries no speed, the current speed is assigned again, which
                // still triggers a publish.
                case "Speed":
                    Speed = data.Speed ?? Speed;
                    break;

                // Copies all eight flags as they are, so every flag is reset from each Visibility
                // message, not only the ones the sender meant to change.
                case "Visibility":
                    BasicAdvColorPickerVisible = data.BasicAdvColorPickerVisible;
                    OtherSettingVisible = data.OtherSettingVisible;
                    AddDelColorButtonsVisible = data.AddDelColorButtonsVisible;
                    SchemeButtonsVisible = data.SchemeButtonsVisible;
                    SystemVitalsThemeButtonsVisible = data.SystemVitalsThemeButtonsVisible;
                    SystemVitalsSchemeButtonsVisible = data.SystemVitalsSchemeButtonsVisible;
                    InnerBasicAdvBtnVisible = data.InnerBasicAdvBtnVisible;
                    OutterBasicAdvBtnVisible = data.OutterBasicAdvBtnVisible;
                    break;

                // A null StageButtonColor leaves the stage buttons unchanged.
                case "StageColor":
                    RefreshStageButton(data.StageButtonColor);
                    break;

                case "TrebleBass":
                    // Any value other than "Treble", including null, checks the Bass button at
                    // index 1.
                    if(data.TrebleBass == "Treble")
                    {
                        SchemeButtonCollection[0].MenuChecked = true;
                    }
                    else
                    {
                        SchemeButtonCollection[1].MenuChecked = true;
                    }
                    break;

                // Updates the mode, the preset and their checked buttons without publishing a
                // vitals event.
                case "SystemVitalData":
                    RefreshSystemVitalsButton(data);
                    break;

                default:
                    break;
            }
        }
    }
}
