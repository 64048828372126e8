/*
 * Lighting settings view model for a Snowball device: it shows the current lighting mode's options
 * and publishes the user's edits on a shared pub/sub event. OnNavigatedTo subscribes
 * ReceivedLightingData to that event, builds the theme menu once, and applies the LightingData
 * navigation parameter. ReceivedLightingData clones the incoming data into _lightingData and sets
 * the visibility flags for the mode, while _receivingData stops the Brightness and Speed setters
 * from publishing back. Click commands and the brightness drag change _lightingData, tag it
 * Broadcaster.Snowball2 and publish it; the subscription filter only accepts Broadcaster.Driver,
 * so the model does not receive its own publications. When the system vitals panel is shown, a
 * performance monitor callback rewrites the four vitals display labels.
 */
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Utilities;
using ModelConst = IXVEVO.Omen.Core.UI.Common.Properties.Resources;
using ArgbGen2ChassisLightingMode = IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums.ArgbGen2ChassisLightingMode;
using CommonAnimationTheme = IXVEVO.Omen.Core.Model.DataStructure.Enums.CommonAnimationTheme;
using SnowballLightingData = IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs.SnowballLightingData;
using AudioPulse = IXVEVO.Omen.Core.Model.DataStructure.Enums.AudioPulse;
using Broadcaster = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster;
using ColorPickerConverter = IXVEVO.Omen.Core.UI.Common.Converter.KBAdvColorConverter;
using LedRunSpeed = IXVEVO.Omen.Core.Model.DataStructure.Enums.LedRunSpeed;
using System.Diagnostics.CodeAnalysis;
using static IXVEVO.Omen.Core.Common.PipeUtility.PerseusRevMsg;
using SystemVitals = IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemVitals;
using SystemVitalsPreset = IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemVitalsPreset;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball
{
    /// <summary>
    /// Prism view model for the colour picker region; INavigationAware lets the region navigation
    /// drive its subscribe, unsubscribe and initial load.
    /// </summary>
    public class SnowballColorPickerControlViewModel : BindableBase, INavigationAware
    {
        #region Property & Command & Field

        /// <summary>
        /// Mode of the last received data; it chooses which panels ReceivedLightingData shows.
        /// </summary>
        private ArgbGen2ChassisLightingMode _currentMode;
        /// <summary>
        /// Working copy of the lighting settings. Every click handler edits one field of it and
        /// publishes it. ReceivedLightingData replaces it with a clone of each accepted message.
        /// </summary>
        private SnowballLightingData _lightingData = new SnowballLightingData(false);
        /// <summary>
        /// Starts at 100 until the first received data calls the Brightness setter.
        /// </summary>
        private int _brightness = 100;
        private LedRunSpeed _speed = LedRunSpeed.Medium;
        /// <summary>
        /// Set by the mouse-down command and cleared by the mouse-up command; while true,
        /// Brightness changes update the slider but are not published.
        /// </summary>
        private bool _isBrightnessDragging;

        /// <summary>
        /// Themes offered when IsArcane is false; OnNavigatedTo picks between this list and
        /// _arcaneThemeList.
        /// </summary>
        private readonly List<CommonAnimationTheme> _defaultThemeList = new List<CommonAnimationTheme>()
        {
            CommonAnimationTheme.Galaxy,
            CommonAnimationTheme.Volcano,
            CommonAnimationTheme.Jungle,
            CommonAnimationTheme.Ocean,
        }; 
        /// <summary>
        /// Same four themes as the default list, with Arcane added in first place.
        /// </summary>
        private readonly List<CommonAnimationTheme> _arcaneThemeList = new List<CommonAnimationTheme>()
        {
            CommonAnimationTheme.Arcane,
            CommonAnimationTheme.Galaxy,
            CommonAnimationTheme.Volcano,
            CommonAnimationTheme.Jungle,
            CommonAnimationTheme.Ocean,
        };
        /// <summary>
        /// Holds the theme parsed by the last theme click.
        /// </summary>
        private CommonAnimationTheme _currentTheme;

        /// <summary>
        /// Slider-bound brightness. It publishes on every change except while data is being
        /// received or while the slider is being dragged.
        /// </summary>
        public int Brightness
        {
            get => _brightness;
            set
            {
                // SetProperty runs first so the bound slider updates even when the early returns
                // below skip publishing.
                SetProperty(ref _brightness, value, nameof(Brightness));
                // Values pushed in by ReceivedLightingData come from the publisher, so they are
                // not published again.
                if (_receivingData)
                {
                    return;
                }
                // During a drag only the final value is sent, by BrightnessDragCompleted, instead
                // of one message per slider step.
                if (_isBrightnessDragging)
                {
                    return;
                }
                _lightingData.Brightness = value;
                // The Snowball2 tag lets this model's own subscription filter, which only accepts
                // Broadcaster.Driver, skip this message.
                _lightingData.Broadcaster = Broadcaster.Snowball2;
                OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
            }
        }

        /// <summary>
        /// Speed publishes on every user change; unlike Brightness it has no drag suppression.
        /// </summary>
        public LedRunSpeed Speed
        {
            get => _speed;
            set
            {
                SetProperty(ref _speed, value, nameof(Speed));
                if (_receivingData)
                {
                    return;
                }
                // Only the speed field changes; the other fields keep the values from the last
                // received data or earlier clicks.
                _lightingData.Speed = value;
                _lightingData.Broadcaster = Broadcaster.Snowball2;
                OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
            }
        }

        /// <summary>
        /// Each command is created on first access and cached in the field below, so every menu
        /// item gets the same command instance.
        /// </summary>
        public DelegateCommand<string> ThemesMenuClickCommand => _themesMenuClickCommand ?? (_themesMenuClickCommand = new DelegateCommand<string>(ThemesButtonClick));
        private DelegateCommand<string> _themesMenuClickCommand;

        public DelegateCommand<string> BasicColorButtonClickCommand => _basicColorButtonClickCommand ?? (_basicColorButtonClickCommand = new DelegateCommand<string>(BasicColorButtonClick));
        private DelegateCommand<string> _basicColorButtonClickCommand;

        public DelegateCommand<string> SystemVitalsSchemeCommand => _schemeVitalsSchemeCommand ?? (_schemeVitalsSchemeCommand = new DelegateCommand<string>(SystemVitalsSchemeButtonClick));
        private DelegateCommand<string> _schemeVitalsSchemeCommand;

        public DelegateCommand<string> SystemVitalsThemeCommand => _systemVitalsThemeCommand ?? (_systemVitalsThemeCommand = new DelegateCommand<string>(SystemVitalsThemeButtonClick));
        private DelegateCommand<string> _systemVitalsThemeCommand;

        public DelegateCommand<string> BassTrebleClickedCommand => _bassTrebleClickedCommand ?? (_bassTrebleClickedCommand = new DelegateCommand<string>(BassTrebleButtonClick));
        private DelegateCommand<string> _bassTrebleClickedCommand;

        /// <summary>
        /// Bound to the brightness slider's mouse-down; it starts the drag window in which
        /// Brightness does not publish.
        /// </summary>
        public DelegateCommand MouseLeftButtonDownCommand => _mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand = new DelegateCommand(BrightnessDragStarted));
        private DelegateCommand _mouseLeftButtonDownCommand;

        /// <summary>
        /// Bound to the slider's mouse-up; it ends the drag and publishes the final brightness.
        /// </summary>
        public DelegateCommand MouseLeftButtonUpCommand => _mouseLeftButtonUpCommand ?? (_mouseLeftButtonUpCommand = new DelegateCommand(BrightnessDragCompleted));
        private DelegateCommand _mouseLeftButtonUpCommand;

        /// <summary>
        /// Stays null until OnNavigatedTo calls CreateThemeItems. SetThemeButtonSelection tolerates
        /// the null because it swallows the exception.
        /// </summary>
        public ObservableCollection<MenuItem> ThemeButtonCollection
        {
            get => _themeButtonCollection;
            set => SetProperty(ref _themeButtonCollection, value, nameof(ThemeButtonCollection));
        }
        private ObservableCollection<MenuItem> _themeButtonCollection;

        /// <summary>
        /// Built on first read from ColorPickerConsts.ColorList. CreateBasicColorPickerItems
        /// assigns through the setter, so the getter returns the new collection.
        /// </summary>
        public ObservableCollection<IMenuItem> ColorButtonCollection
        {
            get
            {
                // CreateBasicColorPickerItems also reads BasicColorButtonClickCommand and
                // Application resources, so the first read needs a running WPF Application.
                if (_colorButtonCollection is null)
                {
                    CreateBasicColorPickerItems(ColorPickerConsts.ColorList);
                }
                return _colorButtonCollection;
            }
            set => SetProperty(ref _colorButtonCollection, value, nameof(ColorButtonCollection));
        }
        private ObservableCollection<IMenuItem> _colorButtonCollection;

        /// <summary>
        /// Four radio-style buttons, one per SystemVitals value. MenuData is the enum name, which
        /// SystemVitalsSchemeButtonClick parses back and SetSystemVitalsSelection matches against.
        /// </summary>
        public ObservableCollection<IMenuItem> SystemVitalsSchemeButtonCollection
        {
            get
            {
                if (_systemVitalsSchemeButtonCollection is null)
                {
                    // All four items share the same MenuGroupName, so checking one unchecks the
                    // others in the view.
                    _systemVitalsSchemeButtonCollection = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem()
                        {
                            MenuName = ModelConst.Text_CPU_Utilization,
                            MenuCommand = SystemVitalsSchemeCommand,
                            MenuData = SystemVitals.CpuUtilization.ToString(),
                            MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = "SnowballSystemVitalsScheme",
                        },
                        new MenuItem()
                        {
                            MenuName = ModelConst.Text_CPU_Temperature,
                            MenuCommand = SystemVitalsSchemeCommand,
                            MenuData = SystemVitals.CpuTemperature.ToString(),
                            MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = "SnowballSystemVitalsScheme",
                        },
                        new MenuItem()
                        {
                            MenuName = ModelConst.Text_GPU_Utilization,
                            MenuCommand = SystemVitalsSchemeCommand,
                            MenuData = SystemVitals.GpuUtilization.ToString(),
                            MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = "SnowballSystemVitalsScheme",
                        },
                        new MenuItem()
                        {
                            MenuName = ModelConst.Text_GPU_Temperature,
                            MenuCommand = SystemVitalsSchemeCommand,
                            MenuData = SystemVitals.GpuTemperature.ToString(),
                            MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = "SnowballSystemVitalsScheme",
                        },
                    };
                }
                return _systemVitalsSchemeButtonCollection;
            }
            set => SetProperty(ref _systemVitalsSchemeButtonCollection, value, nameof(SystemVitalsSchemeButtonCollection));
        }
        private ObservableCollection<IMenuItem> _systemVitalsSchemeButtonCollection;

        /// <summary>
        /// Two gradient presets for the vitals panel; MenuData holds the SystemVitalsPreset name
        /// that SystemVitalsThemeButtonClick parses.
        /// </summary>
        public ObservableCollection<IMenuItem> SystemVitalsThemeButtonCollection
        {
            get
            {
                if (_systemVitalsThemeButtonCollection is null)
                {
                    _systemVitalsThemeButtonCollection = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem()
                        {
                            MenuName = ModelConst.Text_Gradient1,
                            MenuCommand = SystemVitalsThemeCommand,
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/SysGradient1.png",
                            MenuData = SystemVitalsPreset.Gradient1.ToString(),
                            MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                            MenuChecked = false,                            
                            MenuVisibility = true,
                            MenuGroupName = "SnowballSystemVitalsTheme"
                        },
                        new MenuItem()
                        {
                            MenuName = ModelConst.Text_Gradient2,
                            MenuCommand = SystemVitalsThemeCommand,
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/SysGradient2.png",
                            MenuData = SystemVitalsPreset.Gradient2.ToString(),
                            MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuVisibility = true,
                            MenuGroupName = "SnowballSystemVitalsTheme"
                        },
                    };
                }
                return _systemVitalsThemeButtonCollection;
            }
            set => SetProperty(ref _systemVitalsThemeButtonCollection, value, nameof(SystemVitalsThemeButtonCollection));
        }
        private ObservableCollection<IMenuItem> _systemVitalsThemeButtonCollection;

        /// <summary>
        /// Display-only rows that have no command or style. ReceiveMsg_PerformanceMonitor reads
        /// each row's MenuData to choose a metric and overwrites its MenuName with the formatted
        /// reading.
        /// </summary>
        public ObservableCollection<IMenuItem> SystemVitalsDisplayCollection
        {
            get
            {
                if (_systemVitalsDisplayCollection is null)
                {
                    _systemVitalsDisplayCollection = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem()
                        {
                            MenuData = SystemVitals.CpuUtilization.ToString(),
                        },
                        new MenuItem()
                        {
                            MenuData = SystemVitals.CpuTemperature.ToString(),
                        },
                        new MenuItem()
                        {
                            MenuData = SystemVitals.GpuUtilization.ToString(),
                        },
                        new MenuItem()
                        {
                            MenuData = SystemVitals.GpuTemperature.ToString(),
                        },
                    };
                }
                return _systemVitalsDisplayCollection;
            }
            set => SetProperty(ref _systemVitalsDisplayCollection, value, nameof(SystemVitalsDisplayCollection));
        }
        private ObservableCollection<IMenuItem> _systemVitalsDisplayCollection;

        /// <summary>
        /// Bass and Treble choices for music mode; MenuData holds the AudioPulse name that
        /// BassTrebleButtonClick parses and SetAudioModeSelection matches.
        /// </summary>
        public ObservableCollection<IMenuItem> BassTrebleButtonCollection
        {
            get
            {
                if (_bassTrebleButtonCollection is null)
                {
                    _bassTrebleButtonCollection = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem()
                        {
                            MenuName = ModelConst.Text_BassCapital,
                            MenuCommand = BassTrebleClickedCommand,
                            MenuData = AudioPulse.Bass.ToString(),
                            MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = "SnowballAudioPulse",
                        },
                        new MenuItem()
                        {
                            MenuName = ModelConst.Text_TrebleCapital,
                            MenuCommand = BassTrebleClickedCommand,
                            MenuData = AudioPulse.Treble.ToString(),
                            MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = "SnowballAudioPulse",
                        },
                    };
                }
                return _bassTrebleButtonCollection;
            }
            set => SetProperty(ref _bassTrebleButtonCollection, value, nameof(BassTrebleButtonCollection));
        }
        private ObservableCollection<IMenuItem> _bassTrebleButtonCollection;

        public bool ThemeTextVisible
        {
            get => _themeTextVisible;
            set => SetProperty(ref _themeTextVisible, value);
        }
        private bool _themeTextVisible = true;

        public bool ThemeButtonsVisible
        {
            get => _themeButtonsVisible;
            set => SetProperty(ref _themeButtonsVisible, value);
        }
        private bool _themeButtonsVisible = true;

        /// <summary>
        /// Showing the vitals panel also turns performance monitoring on, and hiding it turns
        /// monitoring off.
        /// </summary>
        public bool SystemVitalsVisible
        {
            get => _systemVitalsVisible;
            set
            {
                SetProperty(ref _systemVitalsVisible, value, nameof(SystemVitalsVisible));
                // This call runs on every assignment, even when the value has not changed, so each
                // received message registers or dismisses the callback again.
                RegisterSystemVitalsCallback(value);
            }
        }
        private bool _systemVitalsVisible = true;

        public bool ColorButtonsVisible
        {
            get => _colorButtonsVisible;
            set => SetProperty(ref _colorButtonsVisible, value);
        }
        private bool _colorButtonsVisible = true;

        public bool ColorTextVisible
        {
            get => _colorTextVisible;
            set => SetProperty(ref _colorTextVisible, value);
        }
        private bool _colorTextVisible = true;

        public bool AudioModeVisble
        {
            get => _audioModeVisble;
            set => SetProperty(ref _audioModeVisble, value);
        }
        private bool _audioModeVisble = true;

        /// <summary>
        /// Brightness and Speed visibility together drive OtherSettingVisible. For example, music
        /// mode sets both to false, which gives false; static mode sets true and false, which gives
        /// true.
        /// </summary>
        public bool BrightnessVisible
        {
            get => _brightnessVisible;
			set
            {
                SetProperty(ref _brightnessVisible, value);
                // Reads both properties after the SetProperty above, so the result uses the new
                // value of this one.
                OtherSettingVisible = SpeedVisible || BrightnessVisible;
            }
		}
        private bool _brightnessVisible = true;

        public bool SpeedVisible
        {
            get => _speedVisible;
			set
            {
                SetProperty(ref _speedVisible, value);
                OtherSettingVisible = SpeedVisible || BrightnessVisible;
            }
		}
        private bool _speedVisible = true;

        /// <summary>
        /// Derived from BrightnessVisible and SpeedVisible by their setters; it is not meant to be
        /// assigned independently.
        /// </summary>
        public bool OtherSettingVisible
        {
            get => _otherSettingVisible;
            set => SetProperty(ref _otherSettingVisible, value);
        }
        private bool _otherSettingVisible = true;

        public bool SeparatorVisible
        {
            get => _separatorVisible;
            set => SetProperty(ref _separatorVisible, value);
        }
        private bool _separatorVisible = true;

        /// <summary>
        /// Read by CreateThemeItems for the group name and set by OnNavigatedTo before the theme
        /// menu is built.
        /// </summary>
        public bool IsArcane { get; set; }

        /// <summary>
        /// Label templates per metric. The doubled braces in the interpolated strings leave a
        /// literal {0}, which string.Format fills later with the reading, such as "65℃" or "N/A".
        /// </summary>
        Dictionary<SystemVitals,string> _systemVitalsString = new Dictionary<SystemVitals,string>()
        { 
            {SystemVitals.CpuUtilization, $"{Resources.Text_CPU_Utilization}: {{0}}" },
            {SystemVitals.CpuTemperature, $"{Resources.Text_CPU_Temperature}: {{0}}" },
            {SystemVitals.GpuUtilization, $"{Resources.Text_GPU_Utilization}: {{0}}" },
            {SystemVitals.GpuTemperature, $"{Resources.Text_GPU_Temperature}: {{0}}" },
        };
        #endregion

        #region Constructor
        public SnowballColorPickerControlViewModel() { }
        #endregion

        #region Methods    

        /// <summary>
        /// True only while ReceivedLightingData runs; the Brightness and Speed setters check it to
        /// avoid publishing values they are being given.
        /// </summary>
        private bool _receivingData;
        /// <summary>
        /// Event handler and initial loader. It accepts a Driver message or the navigation
        /// parameter, stores a clone, and sets the panel visibility for the message's lighting
        /// mode.
        /// </summary>
        private void ReceivedLightingData(SnowballLightingData data)
        {
            // The finally block below resets the flag even when one of the selection helpers
            // throws, so later user edits are still published.
            _receivingData = true;
            try
            {
            // The clone keeps later click edits from changing the object the caller passed in.
            _lightingData = data.Clone() as SnowballLightingData;
            _currentMode = data.LightingMode;

            // Each case sets every visibility flag, so switching modes never leaves panels from
            // the previous mode on.
            switch (_currentMode)
            {
                // All animated modes share the theme, brightness and speed controls.
                case ArgbGen2ChassisLightingMode.Aurora:
                case ArgbGen2ChassisLightingMode.WAVE:
                case ArgbGen2ChassisLightingMode.Gust:
                case ArgbGen2ChassisLightingMode.Firecracker:
                case ArgbGen2ChassisLightingMode.AirWheel:
                case ArgbGen2ChassisLightingMode.Trove:
                    SetThemeButtonSelection(data.Theme);
                    // Brightness is assigned while _receivingData is true, so the slider moves but
                    // nothing is published.
                    Brightness = data.Brightness;
                    Speed = data.Speed;
                    ThemeButtonsVisible = true;
                    ThemeTextVisible = true;
                    ColorTextVisible = false;
                    ColorButtonsVisible = false;
                    // Hiding the vitals panel here also dismisses the performance monitor callback
                    // through the property setter.
                    SystemVitalsVisible = false;
                    AudioModeVisble = false;
                    SeparatorVisible = true;
                    BrightnessVisible = true;
                    SpeedVisible = true;
                    break;
                // Music mode needs the data's AudioPulse and Color to match a button; otherwise
                // First throws out of this method.
                case ArgbGen2ChassisLightingMode.MUSIC:
                    SetAudioModeSelection(data);
                    SetColorSelection(data);
                    ThemeButtonsVisible = false;
                    ThemeTextVisible = false;
                    ColorTextVisible = true;
                    ColorButtonsVisible = true;
                    SystemVitalsVisible = false;
                    AudioModeVisble = true;
                    SeparatorVisible = false;
                    BrightnessVisible = false;
                    SpeedVisible = false;
                    break;
                // Setting SystemVitalsVisible to true registers the performance monitor callback,
                // which fills SystemVitalsDisplayCollection.
                case ArgbGen2ChassisLightingMode.SYSTEM_VITALS:
                    SetSystemVitalsSelection(data);
                    ThemeButtonsVisible = false;
                    ThemeTextVisible = true;
                    ColorTextVisible = false;
                    ColorButtonsVisible = false;
                    SystemVitalsVisible = true;
                    AudioModeVisble = false;
                    SeparatorVisible = true;
                    BrightnessVisible = false;
                    SpeedVisible = false;
                    break;
                // Static mode shows the colour buttons and brightness but not speed, so
                // OtherSettingVisible ends up true.
                case ArgbGen2ChassisLightingMode.STATIC:
                    SetColorSelection(data);
                    Brightness = data.Brightness;
                    ThemeButtonsVisible = false;
                    ThemeTextVisible = false;
                    ColorTextVisible = true;
                    ColorButtonsVisible = true;
                    SystemVitalsVisible = false;
                    AudioModeVisble = false;
                    SeparatorVisible = true;
                    BrightnessVisible = true;
                    SpeedVisible = false;
                    break;
                // Any other mode, including Ignore, only updates _lightingData and _currentMode
                // and leaves every panel as it was.
                default:
                    break;
            }
            }
            finally
            {
                // Clearing the flag in finally keeps a failed selection from permanently disabling
                // Brightness and Speed publishing.
                _receivingData = false;
            }
        }

        /// <summary>
        /// Unchecks all theme buttons and then checks the one whose MenuData equals the theme name.
        /// </summary>
        private void SetThemeButtonSelection(CommonAnimationTheme selectedTheme)
        {
            try
            {
                // The foreach casts each item to MenuItem, which matches the collection's element
                // type.
                foreach (MenuItem iMenuItem in ThemeButtonCollection)
                {
                    iMenuItem.MenuChecked = false;
                }
                // Any exception is swallowed, including a null collection or a theme missing from
                // the current list, so the rest of the mode setup still runs and no button stays
                // checked.
                ThemeButtonCollection.First(i => i.MenuData == selectedTheme.ToString()).MenuChecked = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks the scheme and gradient buttons that match the data. Unlike the theme selection,
        /// a value with no matching button makes First throw to the caller.
        /// </summary>
        private void SetSystemVitalsSelection(SnowballLightingData data)
        {
            foreach (IMenuItem snowballLightingMenuItem in SystemVitalsSchemeButtonCollection)
            {
                snowballLightingMenuItem.MenuChecked = false;
            }
            // Matches by enum name; for example, SystemVitals.GpuTemperature matches the item
            // whose MenuData is "GpuTemperature".
            SystemVitalsSchemeButtonCollection.First(i => i.MenuData == data.SystemVitals.ToString()).MenuChecked = true;

            foreach (IMenuItem snowballLightingMenuItem in SystemVitalsThemeButtonCollection)
            {
                snowballLightingMenuItem.MenuChecked = false;
            }
            // The preset is matched in its own collection, separate from the scheme.
            SystemVitalsThemeButtonCollection.First(i => i.MenuData == data.SystemVitalsPreset.ToString()).MenuChecked = true;
        }

        /// <summary>
        /// Checks the Bass or Treble button named by the data's AudioPulse; any other value makes
        /// First throw.
        /// </summary>
        private void SetAudioModeSelection(SnowballLightingData data)
        {
            foreach (IMenuItem snowballLightingMenuItem in BassTrebleButtonCollection)
            {
                snowballLightingMenuItem.MenuChecked = false;
            }
            // MenuData was filled from AudioPulse.ToString(), so an enum name comparison matches.
            BassTrebleButtonCollection.First(i => i.MenuData == data.AudioPulse.ToString()).MenuChecked = true;
        }

        /// <summary>
        /// Selects the colour button for the data's colour. Reading ColorButtonCollection builds it
        /// first if needed.
        /// </summary>
        private void SetColorSelection(SnowballLightingData data)
        {
            foreach (IMenuItem kbBasicColorMenuItem in ColorButtonCollection)
            {
                kbBasicColorMenuItem.MenuChecked = false;
            }
            // This compares strings, so a list entry only matches when it is written exactly as
            // Color.ToString() formats it, which in WPF is #AARRGGBB.
            ColorButtonCollection.First(i => i.MenuData == data.Color.ToString()).MenuChecked = true;
        }

        /// <summary>
        /// Builds one menu item per theme in list order and replaces ThemeButtonCollection as a
        /// whole, so any checked state on the old items is lost.
        /// </summary>
        public void CreateThemeItems(List<CommonAnimationTheme> themeList, Style style = null, string moduleName = "")
        {
            // With moduleName "Snowball", for example, the group is "SnowballAniThemes", or
            // "ArcaneSnowballAniThemes" when IsArcane is set.
            string themeGroupName = moduleName + "AniThemes";
            Style menuStyle = style ?? Application.Current.Resources["ThemeMenuButtonStyle"] as Style;
            // The items are built in a local collection and assigned once at the end, so the view
            // gets a single change notification.
            ObservableCollection<MenuItem> localThemeButtonCollection = new ObservableCollection<MenuItem>();

            foreach (var item in themeList)
            {
                var tempMenuItem = new MenuItem
                {
                    MenuStyle = menuStyle,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuCommand = ThemesMenuClickCommand,
                    MenuGroupName = IsArcane ? "Arcane" + themeGroupName : themeGroupName,
                    MenuData = item.ToString(),
                };

                // Only these five themes get a name and an image; any other value in the list
                // produces an item without them.
                switch (item)
                {
                    case CommonAnimationTheme.Galaxy:
                        tempMenuItem.MenuName = Resources.Text_Galaxy;
                        tempMenuItem.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png";
                        break;
                    case CommonAnimationTheme.Volcano:
                        tempMenuItem.MenuName = Resources.Text_Volcano;
                        tempMenuItem.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png";
                        break;
                    case CommonAnimationTheme.Jungle:
                        tempMenuItem.MenuName = Resources.Text_Jungle;
                        tempMenuItem.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png";
                        break;
                    case CommonAnimationTheme.Ocean:
                        tempMenuItem.MenuName = Resources.Text_Ocean;
                        tempMenuItem.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png";
                        break;
                    case CommonAnimationTheme.Arcane:
                        tempMenuItem.MenuName = "Arcane";
                        tempMenuItem.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/lighting-arcane-theme.png";
                        break;
                }

                localThemeButtonCollection.Add(tempMenuItem);
            }

            // The setter raises PropertyChanged, so the view rebinds to the new list.
            ThemeButtonCollection = localThemeButtonCollection;
        }

        /// <summary>
        /// Theme menu command. It parses the item's MenuData back into the enum, stores it in
        /// _lightingData and publishes the data.
        /// </summary>
        private void ThemesButtonClick(string obj)
        {
            // Enum.Parse throws if the string is not a CommonAnimationTheme name; the strings come
            // from item.ToString() in CreateThemeItems.
            _currentTheme = (CommonAnimationTheme)Enum.Parse(typeof(CommonAnimationTheme), obj);
            _lightingData.Theme = _currentTheme;
            _lightingData.Broadcaster = Broadcaster.Snowball2;
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
        }

        /// <summary>
        /// Turns colour strings into radio-style colour buttons. MenuData keeps the original
        /// string, which the click handler and SetColorSelection both rely on.
        /// </summary>
        public void CreateBasicColorPickerItems(List<string> colorStringList)
        {
            ObservableCollection<IMenuItem> localColorPickerMenuItemCollection = new ObservableCollection<IMenuItem>();
            foreach (string colorString in colorStringList)
            {
                localColorPickerMenuItemCollection.Add(new ColorPickerMenuItem
                {
                    MenuColor = (SolidColorBrush)ColorPickerConverter.conv.ConvertFromString(colorString),
                    MenuCommand = BasicColorButtonClickCommand,
                    MenuData = colorString,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = "SnowballBasicColorBtn",
                    AutomationPropertyName = colorString + Resources.Text_Color
                });
            }

            // Assigning through the property is what lets the lazy getter return a non-null
            // collection after this call.
            ColorButtonCollection = localColorPickerMenuItemCollection;
        }

        /// <summary>
        /// Colour button command. It converts the item's colour string and publishes it as the new
        /// Color.
        /// </summary>
        private void BasicColorButtonClick(string obj)
        {
            // WPF ColorConverter parses colour strings such as "#FFFF0000" into a Color and throws
            // on text it cannot parse.
            var valueColor = (Color)ColorConverter.ConvertFromString(obj);
            _lightingData.Color = valueColor;
            _lightingData.Broadcaster = Broadcaster.Snowball2;
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
        }

        /// <summary>
        /// Audio button command. It parses "Bass" or "Treble" into AudioPulse and publishes it.
        /// </summary>
        private void BassTrebleButtonClick(string obj)
        {
            var mode = (AudioPulse)Enum.Parse(typeof(AudioPulse), obj);
            _lightingData.AudioPulse = mode;
            _lightingData.Broadcaster = Broadcaster.Snowball2;
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
        }

        /// <summary>
        /// Vitals scheme command. It sets which metric drives the lighting and publishes the data.
        /// </summary>
        protected void SystemVitalsSchemeButtonClick(string systemVitalsTheme)
        {
            var sysVitalEnumType = (SystemVitals)Enum.Parse(typeof(SystemVitals), systemVitalsTheme);
            _lightingData.SystemVitals = sysVitalEnumType;
            _lightingData.Broadcaster = Broadcaster.Snowball2;
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
        }

        /// <summary>
        /// Vitals gradient command. It sets the colour preset used for the metric and publishes the
        /// data.
        /// </summary>
        protected void SystemVitalsThemeButtonClick(string gradient)
        {
            var systemVitalsPresetEnumType = (SystemVitalsPreset)Enum.Parse(typeof(SystemVitalsPreset), gradient);
            _lightingData.SystemVitalsPreset = systemVitalsPresetEnumType;
            _lightingData.Broadcaster = Broadcaster.Snowball2;
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
        }

        /// <summary>
        /// Called by the SystemVitalsVisible setter. True adds ReceiveMsg_PerformanceMonitor as
        /// this instance's callback, and false dismisses the callback registered for this instance.
        /// </summary>
        public void RegisterSystemVitalsCallback(bool needMonitoring)
        {
            if (needMonitoring) SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(
                    this,
                    ReceiveMsg_PerformanceMonitor
                    );
            else SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(this);
        }

        /// <summary>
        /// Static, so the latest CPU and GPU readings are shared by every instance of this view
        /// model.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data;
        private static PerformanceMonitorData_Simple _cpu_Perf_Data;
        /// <summary>
        /// 負責接收 Perseus GPU/CPU 資訊的 Callback
        /// </summary>
        /// <param name="obj">Perseus回傳的訊息</param>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            // The cast assumes the utility always passes a PerseusRevMsg; any other object throws
            // InvalidCastException.
            var message = (PerseusRevMsg)obj;
            // The GPU and CPU messages differ only in which static field receives the deserialized
            // JSON from SendParameter.
            if (message.FuncType == (int)OrisaLightingModule.Enums.PerformanceMonitorCommand.GPUCallback)
            {
                // Invoke blocks until the UI thread has deserialized and copied the reading.
                Application.Current.Dispatcher.Invoke(new Action(delegate ()
                {
                    PerformanceMonitorData_Simple presentData = JsonConvert
                        .DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, presentData);
                }));
            }
            else if (message.FuncType == (int)OrisaLightingModule.Enums.PerformanceMonitorCommand.CPUCallback)
            {
                Application.Current.Dispatcher.Invoke(new Action(delegate ()
                {
                    PerformanceMonitorData_Simple presentData = JsonConvert
                        .DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, presentData);
                }));
            }

            // All four labels are rebuilt after every message, so a GPU update also reformats the
            // CPU rows from their last stored values.
            foreach (var systemVitalsInfo in SystemVitalsDisplayCollection)
            {
                // MenuData was set from SystemVitals.ToString(), so parsing gives back the metric
                // each row stands for.
                var sys = (SystemVitals)Enum.Parse(typeof(SystemVitals), systemVitalsInfo.MenuData.ToString());
                int value = 0;
                switch (sys)
                {
                    case SystemVitals.CpuUtilization:
                        value = _cpu_Perf_Data.UsageInt;
                        break;
                    case SystemVitals.GpuUtilization:
                        value = _gpu_Perf_Data.UsageInt;
                        break;
                    case SystemVitals.CpuTemperature:
                        value = _cpu_Perf_Data.TemperatureInt;
                        break;
                    case SystemVitals.GpuTemperature:
                        value = _gpu_Perf_Data.TemperatureInt;
                        break;
                }
                string num = value.ToString();
                // A reading of -1 shows as "N/A"; otherwise temperatures get ℃ and utilisation
                // gets %, so a UsageInt of 42 shows "42%".
                string prefix = value == -1 ? "N/A" : string.Empty;
                if (prefix == string.Empty)
                {
                    if (sys == SystemVitals.CpuTemperature || sys == SystemVitals.GpuTemperature)
                        prefix = num + "℃";
                    else
                        prefix = num + "%";
                }
                // Fills the {0} placeholder in the metric's template, for example giving "<CPU
                // temperature text>: 65℃".
                systemVitalsInfo.MenuName = string.Format(_systemVitalsString[sys], prefix);
            }
        }

        /// <summary>
        /// Only raises the flag; the slider's Brightness binding keeps updating the property
        /// without publishing.
        /// </summary>
        public void BrightnessDragStarted()
        {
            _isBrightnessDragging = true;
        }

        /// <summary>
        /// Clears the flag and publishes the slider's current Brightness once, which covers every
        /// change made during the drag.
        /// </summary>
        public void BrightnessDragCompleted()
        {
            _isBrightnessDragging = false;
            _lightingData.Brightness = Brightness;
            _lightingData.Broadcaster = Broadcaster.Snowball2;
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
        }

        /// <summary>
        /// Returning true lets Prism region navigation reuse this instance, which is why
        /// OnNavigatedTo builds the theme list only once.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Stops receiving lighting data while the view is inactive; OnNavigatedTo subscribes again
        /// on return.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Unsubscribe(ReceivedLightingData);
        }

        /// <summary>
        /// Subscribes first, then reads the navigation parameters and applies the initial data.
        /// LightingData must be present, because ReceivedLightingData clones it without a null
        /// check.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The handler runs on the publisher's thread. The filter accepts only real modes sent
            // by the driver, which excludes this model's Snowball2 messages.
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Subscribe
                (
                    ReceivedLightingData,
                    ThreadOption.PublisherThread,
                    false,
                    (parameter) =>
                    {
                        // Ignore mode is filtered out, so data in that mode never reaches
                        // ReceivedLightingData.
                        return parameter.LightingMode != ArgbGen2ChassisLightingMode.Ignore &&
                               parameter.Broadcaster == Broadcaster.Driver;
                    }
                );
            // The IsArcane parameter must be a bool; if it is missing, .Value throws
            // InvalidOperationException.
            IsArcane = (navigationContext.Parameters["IsArcane"] as bool?).Value;

            // The module name only feeds the theme group name and may be null, which string
            // concatenation treats as empty.
            string moduleName = navigationContext.Parameters["ModuleName"] as string;
            // The list is built only on the first navigation to this instance, so a later
            // navigation with a different IsArcane keeps the first list.
            if (ThemeButtonCollection is null)
            {
                List<CommonAnimationTheme> themeList = IsArcane ? _arcaneThemeList : _defaultThemeList;
                CreateThemeItems(themeList, null, moduleName);
            }

            // The same path as driver messages is used here, so the first display follows exactly
            // the same mode rules.
            var data = navigationContext.Parameters["LightingData"] as SnowballLightingData;
            ReceivedLightingData(data);
        }
        #endregion
    }
}
