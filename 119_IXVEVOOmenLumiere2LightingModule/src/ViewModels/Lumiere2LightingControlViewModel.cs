/*
 * View model for the chassis lighting page. It builds three mode menu items. Clicking one parses
 * the item's MenuData back into a ChassisLightingMode, stores it in static state and publishes it.
 * The subscribed ModeButtonClick then swaps in the cached settings control for that mode and
 * recomputes the Apply, Discard and Restore buttons by comparing the static current values with
 * values read back through ChassisLightingHelper. Power, display and session events from
 * OmenHwndSourceHook, plus navigation, call ChassisLightingHelper.InitialLightingSettings to
 * reapply lighting, unless the session is locked.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Lumiere2LightingModule.Enums;
using IXVEVO.Omen.Lumiere2LightingModule.Models;
using IXVEVO.Omen.Lumiere2LightingModule.Properties;
using IXVEVO.Omen.Lumiere2LightingModule.Views;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.Lumiere2LightingModule.ViewModels
{
    public class Lumiere2LightingControlViewModel : BindableBase, IOmenWindowEventAware, INavigationAware
    {
        /// <summary>
        /// These are static, so every instance of this view model shares one current mode,
        /// animation type and speed. Outside code can also reach them through the static properties
        /// below.
        /// </summary>
        private static ChassisLightingMode _currentChassisModeSetting;
        private static ChassisAnimationType _currentAnimationType;
        private static ChassisAnimationSpeed _currentAnimationSpeed;

        /// <summary>
        /// A new MenuItem is built on every read, so bindings never get the same instance twice.
        /// </summary>
        public IMenuItem ModuleHeader => new MenuItem()
        {
            MenuName = Resources.Text_Title
        };

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        private string _modeMenuLabel;

        public string ModeMenuLabel { get => _modeMenuLabel; set => SetProperty(ref _modeMenuLabel, value); }

        private ObservableCollection<IMenuItem> _modeMenuCollection;

        public ObservableCollection<IMenuItem> ModeMenuCollection { get => _modeMenuCollection; set => SetProperty(ref _modeMenuCollection, value); }

        private UIElement _chassisLightingSettingControl;

        public UIElement ChassisLightingSettingControl { get => _chassisLightingSettingControl; set => SetProperty(ref _chassisLightingSettingControl, value); }

        /// <summary>
        /// This is static despite its field-style name. UserSessionChangeEventHandler sets it and
        /// HandlePowerEvent reads it, so the lock state is shared by all instances.
        /// </summary>
        public static bool _isUserLock { get; set; }

        /// <summary>
        /// The list order sets the display order: static, animation, off. Each item's MenuData is
        /// the enum name, which ChassisModeMenuClick parses and RefreshLastSetting matches against.
        /// </summary>
        public ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                GetStaticColorMenuItem(),
                GetAnimationMenuItem(),
                GetOffMenuItem(),
            };
        }

        /// <summary>
        /// All three mode items share the group name "ChassisMode" and the same click command; only
        /// MenuName and MenuData differ.
        /// </summary>
        private IMenuItem GetOffMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Off,
                MenuCommand = new DelegateCommand<string>(ChassisModeMenuClick),
                MenuData = ChassisLightingMode.Off.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuChecked =  false,
                MenuGroupName = "ChassisMode"
            };
        }

        private IMenuItem GetAnimationMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Animation,
                MenuCommand = new DelegateCommand<string>(ChassisModeMenuClick),
                MenuData = ChassisLightingMode.Animation.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuChecked = false,
                MenuGroupName = "ChassisMode"
            };
        }

        private IMenuItem GetStaticColorMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Static,
                MenuCommand = new DelegateCommand<string>(ChassisModeMenuClick),
                MenuData = ChassisLightingMode.Static.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuChecked = false,
                MenuGroupName = "ChassisMode"
            };
        }

        public static ChassisLightingMode CurrentChassisMode { get => _currentChassisModeSetting; set => _currentChassisModeSetting = value; }
        public static ChassisAnimationType CurrentAnimationType { get => _currentAnimationType; set => _currentAnimationType = value; }
        public static ChassisAnimationSpeed CurrentAnimationSpeed { get => _currentAnimationSpeed; set => _currentAnimationSpeed = value; }

        private bool _lightingOffWhenDim;

        /// <summary>
        /// The setter ignores SetProperty's result, so it calls WriteLightingOffWhenDimReg on every
        /// assignment, even when the value is unchanged. The bool goes through as 0 or 1.
        /// </summary>
        public bool LightingOffWhenDim
        {
            get => _lightingOffWhenDim;
            set
            {
                SetProperty(ref _lightingOffWhenDim, value);
                ChassisLightingHelper.WriteLightingOffWhenDimReg(Convert.ToInt32(_lightingOffWhenDim));
            }
        }


        /// <summary>
        /// Each call creates new controls. The constructor calls this once and caches the result,
        /// so switching modes reuses the same instances. Only the three listed modes are keys; any
        /// other value makes the indexer in ModeButtonClick throw KeyNotFoundException.
        /// </summary>
        public Dictionary<ChassisLightingMode, UIElement> GetChassisLightingSettingControlList()
        {
            return new Dictionary<ChassisLightingMode, UIElement>
            {
                { ChassisLightingMode.Static , new ChassisStaticColorControl() },
                { ChassisLightingMode.Animation , new ChassisAnimationControl() },
                { ChassisLightingMode.Off , new ChassisOffControl() },
            };
        }

        private IMenuItem _resetButton;

        /// <summary>
        /// Created lazily once. All three common buttons share CommonButtonCommand and are told
        /// apart only by the CommonButtonActions name in MenuData.
        /// </summary>
        public IMenuItem ResetButton
        {
            get
            {
                if (_resetButton == null)
                {
                    _resetButton = new MenuItem()
                    {
                        MenuName = Resources.Text_RestoreDefaults,
                        MenuData = KeyboardLightingConsts.CommonButtonActions.Restore.ToString(),
                        MenuCommand = CommonButtonCommand,
                        MenuStyle = ChassisLightingHelper.ResourceDictionary["Lumiere2LeftCommonButtonStyle"] as Style,
                        MenuEnabled = true,
                        MenuVisibility = true
                    };
                }
                return _resetButton;
            }
        }

        private IMenuItem _discardButton;

        public IMenuItem DiscardButton
        {
            get
            {
                if (_discardButton == null)
                {
                    _discardButton = new MenuItem()
                    {
                        MenuName = Resources.Text_Discard,
                        MenuData = KeyboardLightingConsts.CommonButtonActions.Discard.ToString(),
                        MenuCommand = CommonButtonCommand,
                        MenuStyle = ChassisLightingHelper.ResourceDictionary["Lumiere2RightCommonButtonStyle"] as Style,
                        MenuEnabled = true,
                        MenuVisibility = true
                    };
                }
                return _discardButton;
            }
        }

        private IMenuItem _applyButton;

        public IMenuItem ApplyButton
        {
            get
            {
                if (_applyButton == null)
                {
                    _applyButton = new MenuItem()
                    {
                        MenuName = Resources.Text_Apply,
                        MenuData = KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),
                        MenuCommand = CommonButtonCommand,
                        MenuStyle = ChassisLightingHelper.ResourceDictionary["Lumiere2RightCommonButtonStyle"] as Style,
                        MenuEnabled = true,
                        MenuVisibility = true
                    };
                }
                return _applyButton;
            }
        }

        public StartupSanityCheckControlViewModel SanityCheckVM { get; set; }

        /// <summary>
        /// ModeMenuCollection and the control cache are assigned before the event subscriptions.
        /// RefreshLastSetting iterates the menu, and ModeButtonClick indexes the cache, so either
        /// event arriving earlier would find them null.
        /// </summary>
        public Lumiere2LightingControlViewModel(Lumiere2LightingControlModel model)
        {
            ChassisLightingHelper.InitialLightingSettings();
            ModeMenuLabel = Resources.Text_Mode;
            ModeMenuCollection = GetModeMenuCollection();
            _chassisLightingSettingControlList = GetChassisLightingSettingControlList();

            OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingMode>, ChassisLightingMode>.Instance.Subscribe(ModeButtonClick);
            OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingDefaultData>, ChassisLightingDefaultData>.Instance.Subscribe(RefreshLastSetting);
            OmenHwndSourceHook.Instance.RegisterPowerEvent(PowerEventHandler);
            OmenHwndSourceHook.Instance.RegisterUserSessionChangeEvent(UserSessionChangeEventHandler);
            SanityCheckVM = new StartupSanityCheckControlViewModel();
        }

        private DelegateCommand<string> _commonButtonCommand;

        /// <summary>
        /// The command is created once, on first use, and shared by the Restore, Discard and Apply
        /// items.
        /// </summary>
        private DelegateCommand<string> CommonButtonCommand => _commonButtonCommand ?? (_commonButtonCommand = new DelegateCommand<string>(CommonButtonClick));

        /// <summary>
        /// obj is the item's MenuData. Enum.Parse throws for a name that is not a
        /// ChassisLightingMode. The publish reaches ModeButtonClick through the constructor's
        /// subscription, and any other subscribed instance as well.
        /// </summary>
        private void ChassisModeMenuClick(string obj)
        {
            CurrentChassisMode = (ChassisLightingMode)Enum.Parse(typeof(ChassisLightingMode), obj);
            OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingMode>, ChassisLightingMode>.Instance.Publish(CurrentChassisMode);
        }

        /// <summary>
        /// Static and written only by HandleMonitorEvent, so the last display state is shared
        /// across instances.
        /// </summary>
        private static OmenCommonConsts.MONITOR_STATE _monitorState;

        private Dictionary<ChassisLightingMode, UIElement> _chassisLightingSettingControlList;

        /// <summary>
        /// Shows the cached control for the mode, then re-derives button states. Both menu clicks
        /// and RefreshLastSetting end here.
        /// </summary>
        private void ModeButtonClick(ChassisLightingMode mode)
        {
            ChassisLightingSettingControl = _chassisLightingSettingControlList[mode];
            UpdateCommonButtonEnabledStatus();
        }

        /// <summary>
        /// Copies the loaded data into the shared static state. Assigning LightingOffWhenDim also
        /// writes the value back through its setter. Only the first item whose MenuData matches the
        /// mode name is checked; the others are not unchecked here. ModeButtonClick is then called
        /// directly, not through the event.
        /// </summary>
        private void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            CurrentChassisMode = obj.Mode;
            CurrentAnimationType = obj.AnimationType; 
            CurrentAnimationSpeed = obj.AnimationSpeed;
            LightingOffWhenDim = Convert.ToBoolean(obj.LightingOffWhenDim);
            foreach (IMenuItem item in ModeMenuCollection)
            {
                if (item.MenuData == CurrentChassisMode.ToString())
                {
                    item.MenuChecked = true;
                    break;
                }
            }
            ModeButtonClick(CurrentChassisMode);
        }

        /// <summary>
        /// If param does not parse, TryParse leaves action at the enum's default value, and that
        /// value is still published. Button states are recomputed right after publishing.
        /// </summary>
        private void CommonButtonClick(string param)
        {
            KeyboardLightingConsts.CommonButtonActions action;
            Enum.TryParse(param, out action);
            OmenPubSubEventBase<ChassisLightingEvents<KeyboardLightingConsts.CommonButtonActions>, KeyboardLightingConsts.CommonButtonActions>.Instance.Publish(action);
            UpdateCommonButtonEnabledStatus();
        }
        /// <summary>
        /// The power check runs first, then the display-state check. Both see the same event
        /// object.
        /// </summary>
        public void PowerEventHandler(PowerEventObject arg)
        {
            HandlePowerEvent(arg);
            HandleMonitorEvent(arg);
        }

        /// <summary>
        /// Reapplies lighting only when the payload flags equal 18 and the session is not locked.
        /// While locked, this path does nothing; unlocking reapplies instead.
        /// </summary>
        private void HandlePowerEvent(PowerEventObject arg)
        {
            if ((int)arg.Payload.Flags == 18 && !_isUserLock)
            {
                this.LogInfo("Lumiere2Lighting (PowerEvent): Resume and reset lighting command when omen app is not exist", nameof(HandlePowerEvent));
                ChassisLightingHelper.InitialLightingSettings();
            }
        }

        /// <summary>
        /// Handles only flags equal to 32787 whose payload is a PowerbroadcastSetting for
        /// GUID_CONSOLE_DISPLAY_STATE. Off or Dimmed with LightingOffWhenDim set calls
        /// SetLighting(255); Off or Dimmed without it does nothing. On, or any other state,
        /// reapplies the initial lighting settings.
        /// </summary>
        private void HandleMonitorEvent(PowerEventObject arg)
        {
            var eventObj = arg;
            if ((int)eventObj.Payload.Flags == 32787)
            {
                if (((PowerbroadcastSetting)eventObj.Payload.Object).PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)
                {
                    _monitorState = (OmenCommonConsts.MONITOR_STATE)((PowerbroadcastSetting)eventObj.Payload.Object).Data;
                    switch (_monitorState)
                    {
                        case OmenCommonConsts.MONITOR_STATE.Off:
                        case OmenCommonConsts.MONITOR_STATE.Dimmed:
                            if (LightingOffWhenDim)
                            {
                                ChassisLightingHelper.SetLighting(255);
                                return;
                            }
                            break;
                        case OmenCommonConsts.MONITOR_STATE.On:
                        default:
                            ChassisLightingHelper.InitialLightingSettings();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Snapshots the static current values and reads the stored ones as nullables. Equals
        /// against a null nullable is false, so a missing stored value counts as a difference and
        /// enables the button. Example: current Animation/type A/speed Fast against stored
        /// Animation/A/Slow enables Apply and Discard. Restore is enabled unless all three current
        /// values match DefaultSetting.
        /// </summary>
        private void UpdateCommonButtonEnabledStatus()
        {
            ChassisLightingMode tempChassisMode = CurrentChassisMode;
            ChassisAnimationType tempAnimationType = CurrentAnimationType;
            ChassisAnimationSpeed tempAnimationSpeed = CurrentAnimationSpeed;

            ChassisLightingMode? regChassisMode = ChassisLightingHelper.ReadModeReg();
            ChassisAnimationType? regAnimationType = ChassisLightingHelper.ReadAnimationTypeReg();
            ChassisAnimationSpeed? regAnimationSpeed = ChassisLightingHelper.ReadAnimationSpeedReg();

            // All three are made visible first, so leaving Off shows Discard and Restore again.
            // Off hides them without changing MenuEnabled, so they keep their previous enabled
            // state.
            ResetButton.MenuVisibility = true;
            DiscardButton.MenuVisibility = true;
            ApplyButton.MenuVisibility = true;
            
            switch (tempChassisMode)
            {
                case ChassisLightingMode.Static:
                    ApplyButton.MenuEnabled = !(tempChassisMode.Equals(regChassisMode));
                    DiscardButton.MenuEnabled = !(tempChassisMode.Equals(regChassisMode));
                    ResetButton.MenuEnabled = !(tempChassisMode.Equals(ChassisLightingHelper.DefaultSetting.Mode) && tempAnimationType.Equals(ChassisLightingHelper.DefaultSetting.AnimationType) && tempAnimationSpeed.Equals(ChassisLightingHelper.DefaultSetting.AnimationSpeed));
                    break;
                case ChassisLightingMode.Animation:

                    ApplyButton.MenuEnabled = !(tempChassisMode.Equals(regChassisMode)) || !(tempAnimationType.Equals(regAnimationType)) || !tempAnimationSpeed.Equals(regAnimationSpeed);
                    DiscardButton.MenuEnabled = !(tempChassisMode.Equals(regChassisMode)) || !(tempAnimationType.Equals(regAnimationType)) || !tempAnimationSpeed.Equals(regAnimationSpeed);
                    ResetButton.MenuEnabled = !(tempChassisMode.Equals(ChassisLightingHelper.DefaultSetting.Mode) && tempAnimationType.Equals(ChassisLightingHelper.DefaultSetting.AnimationType) && tempAnimationSpeed.Equals(ChassisLightingHelper.DefaultSetting.AnimationSpeed));
                    break;
                case ChassisLightingMode.Off:
                    ApplyButton.MenuEnabled = !(tempChassisMode.Equals(regChassisMode));
                    DiscardButton.MenuVisibility = false;
                    ResetButton.MenuVisibility = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Flag 0x07 sets the shared lock flag. Flag 0x08 clears it and reapplies lighting. Any
        /// other value is ignored.
        /// </summary>
        public void UserSessionChangeEventHandler(UserSessionChangeEventObject obj)
        {
            switch ((uint)obj.Payload.Flags.ToInt32())
            {
                case 0x07: 
                    _isUserLock = true;
                    this.LogInfo($"Lumiere2Lighting (UserLock): {_isUserLock}", nameof(UserSessionChangeEventHandler));
                    break;
                case 0x08: 
                    _isUserLock = false;
                    this.LogInfo($"Lumiere2Lighting (UserLock): {_isUserLock} - Reset lighting command when omen app is not exist.", nameof(UserSessionChangeEventHandler));
                    ChassisLightingHelper.InitialLightingSettings();
                    break;
            }
        }

        /// <summary>
        /// Each time the page is shown, this runs the sanity check, reapplies lighting, then
        /// publishes NavigationTo.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            SanityCheckUtilities.RunSanityCheck(SanityCheckVM, null);

            ChassisLightingHelper.InitialLightingSettings();

            OmenPubSubEventBase<ChassisLightingEvents<ChassisUiEvent>, ChassisUiEvent>.Instance.Publish(ChassisUiEvent.NavigationTo);
        }

        /// <summary>
        /// Always true, so the region reuses this instance instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Reapplies lighting before publishing NavigationFrom, so the hardware reflects the stored
        /// settings when the page is left.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            ChassisLightingHelper.InitialLightingSettings();
            OmenPubSubEventBase<ChassisLightingEvents<ChassisUiEvent>, ChassisUiEvent>.Instance.Publish(ChassisUiEvent.NavigationFrom);
        }

        /// <summary>
        /// Never blocks the window from closing.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            return false;
        }

        /// <summary>
        /// Only forwards the window state to subscribers of the chassis lighting event; it keeps no
        /// state here.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            OmenPubSubEventBase<ChassisLightingEvents<WindowState>, WindowState>.Instance.Publish(state);
        }
    }
}
