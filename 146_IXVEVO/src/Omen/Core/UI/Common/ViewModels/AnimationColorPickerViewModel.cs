/*
 * Edits the settings of an animated lighting effect on top of the static color picker it inherits.
 * Its getters build the button sets on first use: effect list, theme-or-custom scheme, themes,
 * four custom color slots, audio pulse and system vitals. Callers load an effect with
 * SetSelectedIndex. That assigns CurrentAniData, whose setter works out which panels are visible
 * and which buttons are checked. Click handlers change that same LightingAnimationData object in
 * place and pass it to AniDataChangedEvent. Colors chosen in the inherited picker arrive through
 * ColorChangedEvent and go into the custom slot last recorded in selectedZoneItemIndex.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Commands;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

#endregion

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class AnimationColorPickerViewModel : StaticColorPickerViewModel
    {
        #region Private Variable

        /// <summary>
        /// Created on the first read of EffectComboBox. Its selection changes go through
        /// ComboBoxSelectedChangeCommand to EffectChange.
        /// </summary>
        private ComboBoxMenuItem                _effectComboBox;
        /// <summary>
        /// Starts as the localized effect label. Bindings can replace it through EffectMenuLabel.
        /// </summary>
        private string                          _effectMenuLabel                = Resources.Text_Effect;
        private ObservableCollection<IMenuItem> _schemeButtonCollection;
        /// <summary>
        /// Protected and paired with the virtual ThemeButtonCollection, so a derived type can
        /// supply its own theme buttons. The default set is built by CreateThemeItems.
        /// </summary>
        protected ObservableCollection<MenuItem>    _themeButtonCollection;
        private bool                            _themeButtonsVisible            = true;
        private bool                            _schemeButtonsVisible           = true;
        /// <summary>
        /// Holds the four custom color slot buttons, created once. Their visibility, enabled state
        /// and background are recomputed from CustomColors by UpdateSelectedEditColor.
        /// </summary>
        private ObservableCollection<IMenuItem> _addDelColorButtonCollection;
        private bool                            _addDelColorButtonsVisible      = true;
        /// <summary>
        /// Has no default and stays null until CreateDirectionItems runs. The CurrentAniData setter
        /// loops over it whenever Direction is not -1, so the direction items must be created
        /// before such data is assigned.
        /// </summary>
        private ObservableCollection<MenuItem>  _directionButtonCollection;
        private bool                            _directionSettingVisible        = true;
        private ObservableCollection<IMenuItem> _bassTrebleButtonCollection;
        private bool                            _audioModeVisble                = true;
        /// <summary>
        /// Scheme buttons for system vitals. A button is matched to data by its enum name, not by
        /// its position.
        /// </summary>
        private ObservableCollection<IMenuItem> _systemVitalsSchemeButtonCollection;
        /// <summary>
        /// Gradient preset buttons. The CurrentAniData setter picks one by its position.
        /// </summary>
        private ObservableCollection<IMenuItem>     _systemVitalsThemeButtonCollection;
        protected bool                          _systemVitalsModeVisible = true;
        /// <summary>
        /// The bound speed value. The copy in CurrentAniData is updated separately by the Speed
        /// setter.
        /// </summary>
        private   LedRunSpeed                   _speed;
        /// <summary>
        /// The bound brightness, 100 until data is loaded. Protected so a subclass overriding
        /// Brightness can reach it.
        /// </summary>
        protected int                           _brightness             = 100;
        private   bool                          _otherSettingVisible    = true;
        /// <summary>
        /// The animation data being edited. Every handler changes this instance in place and passes
        /// it to AniDataChangedEvent, so listeners get the same object each time.
        /// </summary>
        protected LightingAnimationData         _currentAniData;
        /// <summary>
        /// True only while the CurrentAniData setter copies Speed and Brightness back into the
        /// bound properties. While it is set, those setters update the UI but don't write to the
        /// data or raise AniDataChangedEvent.
        /// </summary>
        private   bool                          isUpdating;
        /// <summary>
        /// The custom color slot that picker color changes write into. UpdateDeleteBtnVisibility
        /// and BassTrebleButtonClick set it. It holds -1 until a slot has been selected.
        /// </summary>
        private   int                           selectedZoneItemIndex   = -1;

        #endregion

        #region command

        /// <summary>
        /// Backing fields for the commands below. Each one is created on first access and reused
        /// afterwards.
        /// </summary>
        private DelegateCommand<ComboBoxMenuItem>   _comboBoxSelectedChangeCommand;
        private DelegateCommand<string>             _schemeButtonClickCommand;
        private DelegateCommand<string>             _themesMenuClickCommand;
        private DelegateCommand<string>             _directionMenuClickCommand;
        private DelegateCommand<string>             _aniAddDeleteColorCheckedCommand;
        private DelegateCommand<string>             _aniAddColorClickCommand;
        private DelegateCommand<string>             _aniDeleteColorClickCommand;
        private DelegateCommand<string>             _bassTrebleClickedCommand;
        private DelegateCommand<string>             _schemeVitalsSchemeCommand;
        private DelegateCommand<string>             _systemVitalsThemeCommand;

        public string EffectMenuLabel
        {
            get => _effectMenuLabel;
            set => SetProperty(ref _effectMenuLabel, value);
        }

        /// <summary>
        /// Builds the effect dropdown on first read, taking its styles from
        /// Application.Current.Resources. So it should be read only while the application and those
        /// resource keys exist.
        /// </summary>
        public ComboBoxMenuItem EffectComboBox
        {
            get
            {
                if (_effectComboBox == null)
                {
                    // Attaching ComboBoxSelectedChangeCommand here means each selection change
                    // reaches EffectChange, which reports the new index.
                    _effectComboBox = new ComboBoxMenuItem
                    {
                        AutomationPropertyName = Resources.Text_Animation + Resources.Text_Mode,
                        MenuAutomationId = "LightingAnimationDropdownlist",
                        MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                        MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                        MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand
                    };
                }

                return _effectComboBox;
            }

            set => SetProperty(ref _effectComboBox, value);
        }

        /// <summary>
        /// Builds the two scheme buttons in a shared radio group. Position 0 is Themes and position
        /// 1 is Custom. The CurrentAniData setter checks them by these positions, so the order must
        /// stay as it is.
        /// </summary>
        public ObservableCollection<IMenuItem> SchemeButtonCollection
        {
            get
            {
                if (_schemeButtonCollection == null)
                {
                    _schemeButtonCollection = new ObservableCollection<IMenuItem>
                    {
                        new KBLightingMenuItem
                        {
                            // MenuData holds the enum name, which SchemeButtonClick turns back
                            // into KbColorScheme with Enum.Parse.
                            MenuName = Resources.Text_Theme,
                            MenuCommand = SchemeButtonClickCommand,
                            MenuData = KeyboardLightingConsts.KbColorScheme.Themes.ToString(),
                            MenuStyle              = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked            = false,
                            MenuGroupName          = groupNamePrefix + nameof(KeyboardLightingConsts.KbColorScheme),
                            MenuAutomationId       = "LightingAnimationColorschemeThemesButton",
                            AutomationPropertyName = Resources.Text_Theme
                        },
                        new KBLightingMenuItem
                        {
                            MenuName = Resources.Text_Custom,
                            MenuCommand = SchemeButtonClickCommand,
                            MenuData = KeyboardLightingConsts.KbColorScheme.Custom.ToString(),
                            MenuStyle              = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked            = false,
                            MenuGroupName          = groupNamePrefix + nameof(KeyboardLightingConsts.KbColorScheme),
                            MenuAutomationId       = "LightingAnimationColorschemeCustomButton",
                            AutomationPropertyName = Resources.Text_Custom
                        }
                    };
                }

                return _schemeButtonCollection;
            }

            set => SetProperty(ref _schemeButtonCollection, value);
        }

        /// <summary>
        /// When no collection exists, builds the default four themes. A derived type may override
        /// this getter.
        /// </summary>
        public virtual ObservableCollection<MenuItem> ThemeButtonCollection
        {
            get
            {
                if (_themeButtonCollection == null)
                {
                    List<CommonAnimationTheme> themeList =
                        new List<CommonAnimationTheme>
                        {
                            CommonAnimationTheme.GALAXY, CommonAnimationTheme.VOLCANO, CommonAnimationTheme.JUNGLE,
                            CommonAnimationTheme.OCEAN
                        };
                    // CreateThemeItems assigns through the ThemeButtonCollection setter. That sets
                    // _themeButtonCollection before the return below and raises the property
                    // change.
                    CreateThemeItems(themeList);
                }

                return _themeButtonCollection;
            }

            set => SetProperty(ref _themeButtonCollection, value);
        }

        public bool ThemeButtonsVisible
        {
            get => _themeButtonsVisible;
            set => SetProperty(ref _themeButtonsVisible, value);
        }

        public bool SchemeButtonsVisible
        {
            get => _schemeButtonsVisible;
            set => SetProperty(ref _schemeButtonsVisible, value);
        }

        /// <summary>
        /// Builds exactly four color slots. Their MenuData is "1" to "4", one-based; the slot
        /// handlers subtract 1 to get the index into CustomColors. At first only slot 1 is visible
        /// and no slot is enabled, until UpdateSelectedEditColor runs.
        /// </summary>
        public ObservableCollection<IMenuItem> AddDelColorButtonCollection
        {
            get
            {
                if (_addDelColorButtonCollection == null)
                {
                    _addDelColorButtonCollection = new ObservableCollection<IMenuItem>();

                    for (int i = 1; i <= 4; i++)
                    {
                        // Each slot takes three commands: checking selects the slot, the add image
                        // appends a color, and the delete image removes that slot's color.
                        KBLightingAniMenuItem menuItem = new KBLightingAniMenuItem
                        {
                            MenuName = i.ToString(),
                            MenuCommand = AniAddDeleteColorCheckedCommand,
                            MenuAddCommand = AniAddColorClickCommand,
                            MenuDeleteCommand = AniDeleteColorClickCommand,
                            MenuData = i.ToString(),
                            MenuVisibility = i == 1,
                            MenuEnabled = false,
                            MenuGroupName = groupNamePrefix + "AniDelColor",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                            MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                        };
                        // The slot's place in the collection equals its zero-based color index.
                        // Both UpdateSelectedEditColor and CustomColor_ColorChangedEvent rely on
                        // that.
                        _addDelColorButtonCollection.Add(menuItem);
                    }
                }

                return _addDelColorButtonCollection;
            }

            set => SetProperty(ref _addDelColorButtonCollection, value);
        }

        public bool AddDelColorButtonsVisible
        {
            get => _addDelColorButtonsVisible;
            set => SetProperty(ref _addDelColorButtonsVisible, value);
        }

        public bool DirectionSettingVisible
        {
            get => _directionSettingVisible;
            set => SetProperty(ref _directionSettingVisible, value);
        }

        /// <summary>
        /// Filled only by CreateDirectionItems. The setter lets a derived type or caller swap the
        /// whole collection.
        /// </summary>
        public ObservableCollection<MenuItem> DirectionButtonCollection
        {
            get => _directionButtonCollection;
            set => SetProperty(ref _directionButtonCollection, value);
        }

        /// <summary>
        /// Bass comes first, then Treble. The CurrentAniData setter indexes this list by
        /// (int)AudioPulseMode, so a button's position must equal the numeric value of its enum
        /// member.
        /// </summary>
        public ObservableCollection<IMenuItem> BassTrebleButtonCollection
        {
            get
            {
                if (_bassTrebleButtonCollection == null)
                {
                    _bassTrebleButtonCollection = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem
                        {
                            // The shared group name makes the two pulse buttons act as one
                            // exclusive choice. MenuData is parsed back by BassTrebleButtonClick.
                            MenuName = Resources.Text_BassCapital,
                            MenuCommand = BassTrebleClickedCommand,
                            MenuData = AudioPulse.Bass.ToString(),
                            MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = groupNamePrefix + nameof(AudioPulse)
                        },
                        new MenuItem
                        {
                            MenuName    = Resources.Text_TrebleCapital,
                            MenuCommand = BassTrebleClickedCommand,
                            MenuData    = AudioPulse.Treble.ToString(),
                            MenuStyle   = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuGroupName = groupNamePrefix + nameof(AudioPulse)
                        }
                    };
                }

                return _bassTrebleButtonCollection;
            }

            set => SetProperty(ref _bassTrebleButtonCollection, value);
        }

        public bool AudioModeVisble
        {
            get => _audioModeVisble;
            set => SetProperty(ref _audioModeVisble, value);
        }

        public ObservableCollection<IMenuItem> SystemVitalsSchemeButtonCollection
        {
            get
            {
                if (_systemVitalsSchemeButtonCollection == null)
                {
                    _systemVitalsSchemeButtonCollection = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem
                        {
                            // The four vitals buttons carry their SystemVitals names in MenuData.
                            // SystemVitalsSchemeButtonClick parses them, and the CurrentAniData
                            // setter compares against them.
                            MenuName = Resources.Text_CPU_Utilization,
                            MenuCommand = SystemVitalsSchemeCommand,
                            MenuData = SystemVitals.CPUPersentage.ToString(),
                            MenuStyle               = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked             = false,
                            MenuGroupName           = groupNamePrefix + "SystemVitalsScheme"
                        },
                        new MenuItem
                        {
                            MenuName = Resources.Text_CPU_Temperature,
                            MenuCommand = SystemVitalsSchemeCommand,
                            MenuData  = SystemVitals.CPUTemperature.ToString(),
                            MenuStyle         = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked       = false,
                            MenuGroupName     = groupNamePrefix + "SystemVitalsScheme"
                        },
                        new MenuItem
                        {
                            MenuName = Resources.Text_GPU_Utilization,
                            MenuCommand = SystemVitalsSchemeCommand,
                            MenuData = SystemVitals.GPUPersentage.ToString(),
                            MenuStyle               = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked             = false,
                            MenuGroupName           = groupNamePrefix + "SystemVitalsScheme"
                        },
                        new MenuItem
                        {
                            MenuName = Resources.Text_GPU_Temperature,
                            MenuCommand = SystemVitalsSchemeCommand,
                            MenuData  = SystemVitals.GPUTemperature.ToString(),
                            MenuStyle         = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuChecked       = false,
                            MenuGroupName     = groupNamePrefix + "SystemVitalsScheme"
                        }
                    };
                }

                return _systemVitalsSchemeButtonCollection;
            }

            set => SetProperty(ref _systemVitalsSchemeButtonCollection, value);
        }

        public ObservableCollection<IMenuItem> SystemVitalsThemeButtonCollection
        {
            get
            {
                if (_systemVitalsThemeButtonCollection == null)
                {
                    _systemVitalsThemeButtonCollection = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem
                        {
                            // Preset buttons are checked by position from
                            // (int)SystemVitalsPresetMode, so GradientMode1 sits at index 0 and
                            // GradientMode2 at index 1 here.
                            MenuName = Resources.Text_Gradient1,
                            MenuCommand = SystemVitalsThemeCommand,
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/SysGradient1.png",
                            MenuData = SystemVitalsPreset.GradientMode1.ToString(),
                            MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuVisibility = true,
                            MenuGroupName = groupNamePrefix + "SystemVitalsTheme"
                        },
                        new MenuItem
                        {
                            MenuName = Resources.Text_Gradient2,
                            MenuCommand = SystemVitalsThemeCommand,
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/SysGradient2.png",
                            MenuData = SystemVitalsPreset.GradientMode2.ToString(),
                            MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                            MenuChecked = false,
                            MenuVisibility = true,
                            MenuGroupName = groupNamePrefix + "SystemVitalsTheme"
                        }
                    };
                }

                return _systemVitalsThemeButtonCollection;
            }

            set => SetProperty(ref _systemVitalsThemeButtonCollection, value);
        }

        public virtual bool SystemVitalsModeVisible
        {
            get => _systemVitalsModeVisible;
            set => SetProperty(ref _systemVitalsModeVisible, value);
        }

        /// <summary>
        /// Writes back into CurrentAniData and raises AniDataChangedEvent only when data is loaded,
        /// the value really changed, and no load is in progress. SetProperty runs in every case so
        /// the UI always shows the new value. For example, moving a slider to a new speed changes
        /// the data once; setting the same speed again raises nothing.
        /// </summary>
        public LedRunSpeed Speed
        {
            get => _speed;
            set
            {
                if (CurrentAniData != null && CurrentAniData.Speed != value && !isUpdating)
                {
                    CurrentAniData.Speed = value;
                    AniDataChangedEvent?.Invoke(CurrentAniData);
                }

                SetProperty(ref _speed, value);
            }
        }

        /// <summary>
        /// Uses the same guarded write-back as Speed: the data's brightness changes, and the event
        /// fires, only when data exists, the value differs and isUpdating is false.
        /// </summary>
        public virtual int Brightness
        {
            get => _brightness;
            set
            {
                if (CurrentAniData != null && CurrentAniData.Brightness != value && !isUpdating)
                {
                    CurrentAniData.Brightness = value;
                    AniDataChangedEvent?.Invoke(CurrentAniData);
                }

                SetProperty(ref _brightness, value);
            }
        }

        public bool OtherSettingVisible
        {
            get => _otherSettingVisible;
            set => SetProperty(ref _otherSettingVisible, value);
        }

        /// <summary>
        /// The central refresh path. Assigning data resets visibility flags and checked buttons so
        /// the panels match it. The setter is protected; outside code goes through
        /// SetSelectedIndex.
        /// </summary>
        public virtual LightingAnimationData CurrentAniData
        {
            get => _currentAniData;
            protected set
            {
                // The field is stored before the null check. Assigning null clears the data but
                // leaves every visibility flag and button state as it was.
                _currentAniData = value;

                #region

                if (CurrentAniData == null)
                {
                    return;
                }

                #endregion

                #region Scheme && Theme

                // Defaults applied before the branches below: scheme, direction and other settings
                // shown; audio and vitals panels hidden. Each branch then changes only what
                // differs from these.
                SchemeButtonsVisible      = true;
                DirectionSettingVisible = true;
                AudioModeVisble           = false;
                OtherSettingVisible       = true;
                SystemVitalsModeVisible   = false;

                // With no custom colors the scheme choice is hidden. Otherwise slot 0 is selected,
                // which sets selectedZoneItemIndex to 0 and pushes the first custom color into the
                // picker.
                if (CurrentAniData.CustomColors == null)
                {
                    SchemeButtonsVisible = false;
                }
                else
                {
                    UpdateSelectedEditColor(0);
                }

                // A stored SchemeTheme wins. The theme button whose MenuData equals its enum name
                // is checked and all others cleared.
                if (CurrentAniData.SchemeTheme != null)
                {
                    foreach (MenuItem item in ThemeButtonCollection)
                    {
                        if (item.MenuData == CurrentAniData.SchemeTheme.ToString())
                        {
                            item.MenuChecked = true;
                        }
                        else
                        {
                            item.MenuChecked = false;
                        }
                    }
                }
                else if (!CurrentAniData.SchemeTheme.HasValue && CurrentAniData.Theme != CommonAnimationTheme.CUSTOM)
                {
                    foreach (MenuItem item in ThemeButtonCollection)
                    {
                        if (item.MenuData == CurrentAniData.Theme.ToString())
                        {
                            item.MenuChecked = true;
                        }
                        else
                        {
                            item.MenuChecked = false;
                        }
                    }
                }
                #endregion

                #region AudioMode && system vitals

                // -1 in AudioPulseMode means the effect is not audio driven. Audio mode is tested
                // first, so data with both audio and vitals set appears in audio mode.
                if ((int)CurrentAniData.AudioPulseMode != -1)
                {
                    SchemeButtonsVisible      = false;
                    ThemeButtonsVisible       = false;
                    AddDelColorButtonsVisible = false;
                    OtherSettingVisible       = false;
                    AudioModeVisble           = true;
                    // Only the matching pulse button is set checked here. Clearing the other is
                    // left to the button's radio group.
                    BassTrebleButtonCollection[(int)CurrentAniData.AudioPulseMode].MenuChecked = true;
                }
                else if ((int)CurrentAniData.SystemVitalsMode != -1)
                {
                    OtherSettingVisible   = false;
                    SystemVitalsModeVisible = true;
                    // The vitals scheme button is found by matching MenuData to the mode's enum
                    // name. The preset button on the next line is found by position.
                    SystemVitalsSchemeButtonCollection.Where(item => item.MenuData == CurrentAniData.SystemVitalsMode.ToString()).FirstOrDefault().MenuChecked = true;
                    SystemVitalsThemeButtonCollection[(int)CurrentAniData.SystemVitalsPresetMode].MenuChecked = true;
                }
                else
                {
                    // Neither audio nor vitals: normal effect. A CUSTOM theme shows the color
                    // slots and checks the Custom button (index 1) after clearing both.
                    if (CurrentAniData.Theme == CommonAnimationTheme.CUSTOM)
                    {
                        ThemeButtonsVisible       = false;
                        AddDelColorButtonsVisible = true;

                        foreach (IMenuItem item in SchemeButtonCollection)
                        {
                            item.MenuChecked = false;
                        }

                        SchemeButtonCollection[1].MenuChecked = true;

                        // Custom data without a stored SchemeTheme hides the scheme choice
                        // altogether, leaving only the color slots.
                        if (!CurrentAniData.SchemeTheme.HasValue)
                        {
                            SchemeButtonsVisible = false;
                        }
                    }
                    else
                    {
                        // A non-custom theme shows the theme buttons, hides the color slots and
                        // checks the Themes button (index 0).
                        ThemeButtonsVisible       = true;
                        AddDelColorButtonsVisible = false;

                        foreach (IMenuItem item in SchemeButtonCollection)
                        {
                            item.MenuChecked = false;
                        }

                        SchemeButtonCollection[0].MenuChecked = true;
                    }
                }

                #endregion

                #region Speed

                // The flag covers both assignments, so copying Speed and Brightness from the data
                // refreshes the bindings without writing back or raising AniDataChangedEvent. It
                // must be cleared afterwards, or later user changes would be ignored.
                isUpdating = true;
                Speed = CurrentAniData.Speed;

                #endregion

                #region Brightness

                Brightness = CurrentAniData.Brightness;
                isUpdating = false;

                #endregion

                #region Direction

                // -1 means the effect has no direction, so the panel is hidden. It was set visible
                // at the top of the setter.
                if ((int)CurrentAniData.Direction == -1)
                {
                    DirectionSettingVisible = false;
                }
                else
                {
                    // Checks the first button whose MenuData matches the direction name, then
                    // stops. The loop leaves other buttons as they are.
                    foreach (MenuItem item in DirectionButtonCollection)
                    {
                        if (CurrentAniData.Direction.ToString() == item.MenuData)
                        {
                            item.MenuChecked = true;
                            break;
                        }
                    }
                }

                #endregion
            }
        }

        #endregion

        #region Command Relayout

        /// <summary>
        /// Each command is created on first access with ??, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand =>
            _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand =
                                                   new DelegateCommand<ComboBoxMenuItem>(EffectChange));

        public DelegateCommand<string> SchemeButtonClickCommand =>
            _schemeButtonClickCommand ?? (_schemeButtonClickCommand =
                                              new DelegateCommand<string>(SchemeButtonClick));

        public DelegateCommand<string> ThemesMenuClickCommand =>
            _themesMenuClickCommand ??
            (_themesMenuClickCommand = new DelegateCommand<string>(ThemesButtonClick));

        public DelegateCommand<string> DirectionMenuClickCommand =>
            _directionMenuClickCommand ??
            (_directionMenuClickCommand = new DelegateCommand<string>(DirectionButtonClick));

        public DelegateCommand<string> AniAddDeleteColorCheckedCommand =>
            _aniAddDeleteColorCheckedCommand ?? (_aniAddDeleteColorCheckedCommand =
                                                     new DelegateCommand<string>(OnAniAddDeleteBtnChecked));

        public DelegateCommand<string> AniAddColorClickCommand =>
            _aniAddColorClickCommand ?? (_aniAddColorClickCommand = new DelegateCommand<string>(OnAniAddColorClick));

        public DelegateCommand<string> AniDeleteColorClickCommand =>
            _aniDeleteColorClickCommand ?? (_aniDeleteColorClickCommand = new DelegateCommand<string>(OnAniDeleteClick));

        public DelegateCommand<string> BassTrebleClickedCommand =>
            _bassTrebleClickedCommand ??
            (_bassTrebleClickedCommand = new DelegateCommand<string>(BassTrebleButtonClick));

        public DelegateCommand<string> SystemVitalsSchemeCommand =>
            _schemeVitalsSchemeCommand ??
            (_schemeVitalsSchemeCommand = new DelegateCommand<string>(SystemVitalsSchemeButtonClick));

        public DelegateCommand<string> SystemVitalsThemeCommand =>
            _systemVitalsThemeCommand ??
            (_systemVitalsThemeCommand = new DelegateCommand<string>(SystemVitalsThemeButtonClick));

        #endregion

        #region Event

        /// <summary>
        /// AniDataChangedEvent passes the edited data object itself. AniSelectedEffectChangedEvent
        /// passes the index chosen in the effect dropdown.
        /// </summary>
        public event OmenColorPickerChange<LightingAnimationData> AniDataChangedEvent;
        public event OmenColorPickerChange<int>                   AniSelectedEffectChangedEvent;

        #endregion

        #region Construct

        /// <summary>
        /// The prefix goes to the base class and is put in front of every radio group name built
        /// here. Subscribing to ColorChangedEvent routes picker changes into the selected custom
        /// slot.
        /// </summary>
        public AnimationColorPickerViewModel(string _groupNamePrefix, Orientation orientation = Orientation.Vertical) : base(_groupNamePrefix, orientation)
        {
            ColorChangedEvent += CustomColor_ColorChangedEvent;
        }

        #endregion

        #region Click Event

        /// <summary>
        /// Only forwards the dropdown's selected index. CurrentAniData is not changed here.
        /// </summary>
        protected void EffectChange(ComboBoxMenuItem obj)
        {
            AniSelectedEffectChangedEvent?.Invoke(obj.MenuSelectedIndex);
        }

        /// <summary>
        /// Parses the scheme name from the button's MenuData. Enum.Parse throws if the text is not
        /// a KbColorScheme name. In both cases the change is applied to the current data and then
        /// reported once.
        /// </summary>
        protected void SchemeButtonClick(string schemeString)
        {
            if (CurrentAniData == null)
            {
                return;
            }

            switch ((KeyboardLightingConsts.KbColorScheme)Enum.Parse(typeof(KeyboardLightingConsts.KbColorScheme),
                                                                     schemeString))
            {
                case KeyboardLightingConsts.KbColorScheme.Themes:
                    ThemeButtonsVisible            = true;
                    AddDelColorButtonsVisible      = false;
                    // Switching back to Themes restores the saved SchemeTheme; without one, the
                    // checked theme button is used. The scheme buttons are hidden for custom data
                    // that has no SchemeTheme.
                    MenuItem checkedTheme          = ThemeButtonCollection.FirstOrDefault(item => item.MenuChecked);
                    // For example, SchemeTheme VOLCANO gives Theme VOLCANO. If SchemeTheme is null
                    // and the OCEAN button is checked, Theme becomes OCEAN. If nothing is checked,
                    // Theme stays as it was.
                    CurrentAniData.Theme           = CurrentAniData.SchemeTheme ??
                                                     (checkedTheme != null
                                                          ? (CommonAnimationTheme)Enum.Parse(typeof(CommonAnimationTheme), checkedTheme.MenuData)
                                                          : CurrentAniData.Theme);
                    break;
                // Custom sets Theme to CUSTOM but leaves SchemeTheme as it is, so choosing Themes
                // again can restore the earlier theme.
                case KeyboardLightingConsts.KbColorScheme.Custom:
                    ThemeButtonsVisible            = false;
                    AddDelColorButtonsVisible      = true;
                    CurrentAniData.Theme           = CommonAnimationTheme.CUSTOM;
                    break;
            }

            AniDataChangedEvent?.Invoke(CurrentAniData);
        }

        /// <summary>
        /// Parses the clicked theme name and stores it as Theme. SchemeTheme is not updated here.
        /// </summary>
        protected void ThemesButtonClick(string themeString)
        {
            if (CurrentAniData == null)
            {
                return;
            }

            CommonAnimationTheme theme = (CommonAnimationTheme)Enum.Parse(typeof(CommonAnimationTheme), themeString);
            CurrentAniData.Theme = theme;
            AniDataChangedEvent?.Invoke(CurrentAniData);
        }

        /// <summary>
        /// Parses the button's MenuData into LedDirections and stores it on the data before
        /// reporting the change.
        /// </summary>
        protected void DirectionButtonClick(string directionString)
        {
            if (CurrentAniData == null)
            {
                return;
            }

            var direction = (LedDirections)Enum.Parse(typeof(LedDirections), directionString);
            CurrentAniData.Direction = direction;
            AniDataChangedEvent?.Invoke(CurrentAniData);
        }

        /// <summary>
        /// Sets the dropdown index first, then loads the data, which refreshes every panel through
        /// the CurrentAniData setter.
        /// </summary>
        public void SetSelectedIndex(int index, LightingAnimationData data)
        {
            EffectComboBox.MenuSelectedIndex = index;
            CurrentAniData                   = data;
        }

        /// <summary>
        /// Takes the dropdown index from data.Effect, so data must not be null here.
        /// </summary>
        public void SetSelectedIndex(LightingAnimationData data)
        {
            EffectComboBox.MenuSelectedIndex = data.Effect;
            CurrentAniData                   = data;
        }

        /// <summary>
        /// Writes the new picker color into the selected slot twice: in the data's CustomColors and
        /// as that slot button's background. Then it raises the change. Data without CustomColors
        /// is ignored.
        /// </summary>
        protected virtual void CustomColor_ColorChangedEvent(SolidColorBrush obj)
        {
            if (CurrentAniData == null || CurrentAniData.CustomColors == null)
            {
                return;
            }

            CurrentAniData.CustomColors[selectedZoneItemIndex] = obj;
            (AddDelColorButtonCollection[selectedZoneItemIndex] as KBLightingAniMenuItem).MenuBackgroundBrush =
                obj;
            AniDataChangedEvent?.Invoke(CurrentAniData);
        }

        /// <summary>
        /// Lets outside code raise AniDataChangedEvent for any data object, not only
        /// CurrentAniData.
        /// </summary>
        public void SendColorDataChangedEvent(LightingAnimationData data)
        {
            AniDataChangedEvent?.Invoke(data);
        }

        /// <summary>
        /// Slot MenuData is one-based, so "3" becomes index 2 before the slot is selected.
        /// </summary>
        private void OnAniAddDeleteBtnChecked(string obj)
        {
            int index = int.Parse(obj.ToString());
            index--;
            ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction.Select, index);
        }

        /// <summary>
        /// Turns the one-based slot number into a zero-based index and removes that color.
        /// </summary>
        private void OnAniDeleteClick(string obj)
        {
            int index = int.Parse(obj.ToString());
            index--;
            ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction.Delete, index);
        }

        /// <summary>
        /// The add command's parameter is not used. The new color is always appended at the end.
        /// </summary>
        private void OnAniAddColorClick(string obj)
        {
            ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction.Add);
        }

        /// <summary>
        /// Handles the three slot actions. Add and Delete change CustomColors, select the new last
        /// slot and raise the change. Select only moves the editing focus and doesn't raise
        /// AniDataChangedEvent.
        /// </summary>
        private void ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction act, int index = -1)
        {
            switch (act)
            {
                case ChassisLightingConsts.PhaseButtonAction.Add:
                    // The new color is copied from the first entry of the inherited
                    // ColorButtonCollection.
                    SolidColorBrush tmp = (ColorButtonCollection[0] as ColorPickerMenuItem).MenuColor as SolidColorBrush;
                    CurrentAniData.CustomColors.Add(tmp);
                    // Selects the slot just added. For example, with 2 colors the new one is at
                    // index 2, and that slot becomes selected.
                    UpdateSelectedEditColor(CurrentAniData.CustomColors.Count - 1);
                    AniDataChangedEvent?.Invoke(CurrentAniData);
                    break;
                case ChassisLightingConsts.PhaseButtonAction.Delete:
                    CurrentAniData.CustomColors.RemoveAt(index);
                    // After a delete, the last remaining color is selected. For example, removing
                    // index 0 of 3 colors leaves 2, and slot 1 becomes selected.
                    UpdateSelectedEditColor(CurrentAniData.CustomColors.Count - 1);
                    AniDataChangedEvent?.Invoke(CurrentAniData);
                    break;
                case ChassisLightingConsts.PhaseButtonAction.Select:
                    // Only moves the selection and the picker color; the data is not changed.
                    UpdateDeleteBtnVisibility(AddDelColorButtonCollection[index] as KBLightingAniMenuItem, index);
                    break;
            }
        }

        /// <summary>
        /// Refreshes all four slots from CustomColors. Slots below Count are shown with their
        /// colors. The slot at Count stays enabled with MenuVisibility false. Slots past it are
        /// hidden and disabled. For example, with 2 colors slots 0 and 1 show colors, slot 2 is
        /// enabled but not visible, and slot 3 is both. The slot at selectedIdx is checked and
        /// becomes the editing target.
        /// </summary>
        protected void UpdateSelectedEditColor(int selectedIdx)
        {
            for (int idx = 0; idx < AddDelColorButtonCollection.Count; idx++)
            {
                KBLightingAniMenuItem item = AddDelColorButtonCollection[idx] as KBLightingAniMenuItem;
                item.MenuEnabled    = true;
                item.MenuVisibility = true;

                if (idx < CurrentAniData.CustomColors.Count)
                {
                    item.MenuBackgroundBrush = CurrentAniData.CustomColors[idx];
                }
                else if (idx == CurrentAniData.CustomColors.Count)
                {
                    item.MenuVisibility = false;
                }
                else
                {
                    item.MenuVisibility = false;
                    item.MenuEnabled    = false;
                }

                if (idx == selectedIdx)
                {
                    item.MenuChecked = true;
                    UpdateDeleteBtnVisibility(item, idx);
                }
            }
        }

        /// <summary>
        /// Records the selected slot as the color target. Only that slot shows its delete button,
        /// and only when more than one color exists, so the last color can't be removed from the
        /// UI. Finally the slot's color is loaded into the picker.
        /// </summary>
        protected void UpdateDeleteBtnVisibility(KBLightingAniMenuItem selectedItem, int index)
        {
            selectedZoneItemIndex = index;
            foreach (KBLightingAniMenuItem item in AddDelColorButtonCollection)
            {
                item.MenuDeleteBtnVisibility = false;

                if (item == selectedItem && CurrentAniData.CustomColors.Count > 1)
                {
                    item.MenuDeleteBtnVisibility = true;
                }
            }

            UpdateColorPickerValue(selectedItem.MenuBackgroundBrush);
        }

        /// <summary>
        /// Stores the chosen pulse mode. For any mode other than Bass whose numeric value indexes
        /// an existing custom color, it also makes that color the editing target and shows it in
        /// the picker. Bass leaves the selected slot unchanged.
        /// </summary>
        private void BassTrebleButtonClick(string obj)
        {
            if (CurrentAniData == null)
            {
                return;
            }

            AudioPulse btnType = (AudioPulse)Enum.Parse(typeof(AudioPulse), obj);
            CurrentAniData.AudioPulseMode = btnType;

            if (btnType != AudioPulse.Bass &&
                CurrentAniData.CustomColors != null &&
                (int)btnType < CurrentAniData.CustomColors.Count)
            {
                selectedZoneItemIndex = (int)btnType;
                UpdateColorPickerValue(CurrentAniData.CustomColors[selectedZoneItemIndex]);
            }

            AniDataChangedEvent?.Invoke(CurrentAniData);
        }

        /// <summary>
        /// Parses the vitals source from MenuData, stores it as SystemVitalsMode and reports the
        /// change.
        /// </summary>
        protected void SystemVitalsSchemeButtonClick(string systemVitalsTheme)
        {
            if (CurrentAniData == null)
            {
                return;
            }

            SystemVitals mode = (SystemVitals)Enum.Parse(typeof(SystemVitals), systemVitalsTheme);
            CurrentAniData.SystemVitalsMode = mode;
            AniDataChangedEvent?.Invoke(CurrentAniData);
        }

        /// <summary>
        /// Parses the gradient preset name, stores it as SystemVitalsPresetMode and reports the
        /// change.
        /// </summary>
        protected void SystemVitalsThemeButtonClick(string gradient)
        {
            if (CurrentAniData == null)
            {
                return;
            }

            SystemVitalsPreset preset = (SystemVitalsPreset)Enum.Parse(typeof(SystemVitalsPreset), gradient);
            CurrentAniData.SystemVitalsPresetMode = preset;
            AniDataChangedEvent?.Invoke(CurrentAniData);
        }

        #endregion

        #region Internal Method

        /// <summary>
        /// Replaces the dropdown's item list with a new collection holding one item per name, in
        /// list order. Earlier items are dropped.
        /// </summary>
        public void CreateEffectComboBoxItems(List<string> effectNameList)
        {
            EffectComboBox.MenuItemsSource = new ObservableCollection<IMenuItem>();

            foreach (string key in effectNameList)
            {
                EffectComboBox.MenuItemsSource.Add(new MenuItem
                {
                    MenuName = key
                });
            }
        }

        /// <summary>
        /// Uses each key as the display name and each value as the automation id. Items are added
        /// in the dictionary's enumeration order, replacing earlier items.
        /// </summary>
        public void CreateEffectComboBoxItems(Dictionary<string, string> effectDictionary)
        {
            EffectComboBox.MenuItemsSource = new ObservableCollection<IMenuItem>();

            foreach (var item in effectDictionary)
            {
                EffectComboBox.MenuItemsSource.Add(new MenuItem
                {
                    MenuName = item.Key,
                    MenuAutomationId = item.Value
                });
            }
        }

        /// <summary>
        /// Builds theme buttons in list order and replaces ThemeButtonCollection with them. Without
        /// a style it uses the ThemeMenuButtonStyle resource. Each button's MenuData is the enum
        /// name that ThemesButtonClick parses back. A theme outside the cases below gets no name or
        /// image.
        /// </summary>
        public void CreateThemeItems(List<CommonAnimationTheme> themeList, Style style = null)
        {
            Style styleGroup = style == null ? Application.Current.Resources["ThemeMenuButtonStyle"] as Style : style;

            ObservableCollection<MenuItem> tmpCollection = new ObservableCollection<MenuItem>();

            foreach (CommonAnimationTheme theme in themeList)
            {
                MenuItem tmpPathLocal = new MenuItem
                {
                    MenuStyle      = styleGroup,
                    MenuChecked    = false,
                    MenuVisibility = true,
                    MenuCommand    = ThemesMenuClickCommand,
                    MenuGroupName  = groupNamePrefix + "AniThemes",
                    MenuData       = theme.ToString()
                };

                // Sets the visible name and gradient image for each known theme.
                switch (theme)
                {
                    case CommonAnimationTheme.GALAXY:
                        tmpPathLocal.MenuName  = Resources.Text_Galaxy;
                        tmpPathLocal.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png";
                        break;
                    case CommonAnimationTheme.VOLCANO:
                        tmpPathLocal.MenuName  = Resources.Text_Volcano;
                        tmpPathLocal.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png";
                        break;
                    case CommonAnimationTheme.JUNGLE:
                        tmpPathLocal.MenuName  = Resources.Text_Jungle;
                        tmpPathLocal.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png";
                        break;
                    case CommonAnimationTheme.OCEAN:
                        tmpPathLocal.MenuName  = Resources.Text_Ocean;
                        tmpPathLocal.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png";
                        break;
                    case CommonAnimationTheme.UNICORN:
                        tmpPathLocal.MenuName  = Resources.Text_Unicorn;
                        tmpPathLocal.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/unicorn_gradient@3x.png";
                        break;
                    case CommonAnimationTheme.ARCANE:
                        tmpPathLocal.MenuName  = "Arcane";
                        tmpPathLocal.MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/lighting-arcane-theme.png";
                        break;
                }

                tmpCollection.Add(tmpPathLocal);
            }

            // Assigning through the property swaps the whole collection and notifies bindings.
            ThemeButtonCollection = tmpCollection;
        }

        /// <summary>
        /// Builds direction buttons in list order and replaces DirectionButtonCollection. They
        /// share one radio group and carry the direction name as both MenuData and automation name.
        /// A direction outside the cases below gets no images.
        /// </summary>
        public void CreateDirectionItems(List<LedDirections> directionList)
        {
            ObservableCollection<MenuItem> tmpCollection = new ObservableCollection<MenuItem>();

            foreach (LedDirections direction in directionList)
            {
                // KBLightingMenuItem is used because it holds the hover and pressed images set
                // below.
                KBLightingMenuItem tmpPathLocal = new KBLightingMenuItem
                {
                    MenuStyle = Application.Current.Resources["AniAniDirectionButtonStyle2"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuCommand = DirectionMenuClickCommand,
                    MenuGroupName = groupNamePrefix + "AniDirection",
                    MenuData = direction.ToString(),
                    AutomationPropertyName = direction.ToString()
                };

                // Each case fills the file pattern {direction}-{state}.png. For example, Outwards
                // gives outwards-default.png, outwards-hover.png and outwards-active.png in the
                // KBLightingDirection folder.
                switch (direction)
                {
                    case LedDirections.Outwards:
                        tmpPathLocal.MenuImage = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "outwards",
                            "default");
                        tmpPathLocal.MenuImageOver = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "outwards",
                            "hover");
                        tmpPathLocal.MenuImagePressed = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "outwards",
                            "active");
                        break;

                    case LedDirections.Inwards:
                        tmpPathLocal.MenuImage = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "inwards",
                            "default");
                        tmpPathLocal.MenuImageOver = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "inwards",
                            "hover");
                        tmpPathLocal.MenuImagePressed = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "inwards",
                            "active");
                        break;

                    case LedDirections.Left:
                        tmpPathLocal.MenuImage = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "left",
                            "default");
                        tmpPathLocal.MenuImageOver = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "left",
                            "hover");
                        tmpPathLocal.MenuImagePressed = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "left",
                            "active");
                        break;

                    case LedDirections.Right:
                        tmpPathLocal.MenuImage = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "right",
                            "default");
                        tmpPathLocal.MenuImageOver = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "right",
                            "hover");
                        tmpPathLocal.MenuImagePressed = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "right",
                            "active");
                        break;

                    case LedDirections.Up:
                        tmpPathLocal.MenuImage = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "up",
                            "default");
                        tmpPathLocal.MenuImageOver = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "up",
                            "hover");
                        tmpPathLocal.MenuImagePressed = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "up",
                            "active");
                        break;

                    case LedDirections.Down:
                        tmpPathLocal.MenuImage = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "down",
                            "default");
                        tmpPathLocal.MenuImageOver = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "down",
                            "hover");
                        tmpPathLocal.MenuImagePressed = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "down",
                            "active");
                        break;

                    // The two rotation directions use the default image for hover as well. Only
                    // the pressed state has its own image.
                    case LedDirections.Clockwise:
                        tmpPathLocal.MenuImage = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "clockwise",
                            "default");
                        tmpPathLocal.MenuImageOver = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "clockwise",
                            "default");
                        tmpPathLocal.MenuImagePressed = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "clockwise",
                            "active");
                        break;

                    case LedDirections.CounterClockwise:
                        tmpPathLocal.MenuImage = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "counter-clockwise",
                            "default");
                        tmpPathLocal.MenuImageOver = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "counter-clockwise",
                            "default");
                        tmpPathLocal.MenuImagePressed = string.Format(
                            "/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png",
                            "counter-clockwise",
                            "active");
                        break;
                }

                tmpCollection.Add(tmpPathLocal);
            }

            // The setter replaces the whole collection. The CurrentAniData setter then checks a
            // direction button from this new set the next time data is loaded.
            DirectionButtonCollection = tmpCollection;
        }

        #endregion
    }
}
