/*
 * Provides the shared logic for a headset lighting page: it edits lighting settings on a working
 * copy, previews them on the device, and commits or reverts them through Apply, Discard and Reset.
 * The headset model in _accModel holds three settings sets: BackupData is the committed baseline,
 * SaveData is the working copy that the UI edits, and FactoryData supplies reset values. Mode
 * clicks, brightness changes and profile reloads all change SaveData or BackupData, rebuild the
 * Static or Animation controls, and then refresh the Apply and Discard buttons from the model.
 * Separately, device attach and detach events, wireless reports, window state and navigation
 * events reopen the HID handle, show the wireless warning, or start and stop the preview
 * animations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.AccessoryHeadsetLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AudioDevice;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using Consts = Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism;
using Prism.Regions;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Model.DataStructure.Modules;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.ViewModels
{
    /// <summary>
    /// Derived pages supply the headset model through InitializeHeadsetInfo, along with the
    /// analytics names and the headset picture; everything else is shared. The constructor calls
    /// the virtual InitializeViewModel, so overrides of it and of InitializeHeadsetInfo run before
    /// any derived constructor body does.
    /// </summary>
    public abstract class BaseMainViewModel : BindableBase, IViewModelBase, INavigationAware, IOmenWindowEventAware, IActiveAware
    {
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Headset model whose BackupData, SaveData and FactoryData hold the committed, working and
        /// default settings; it must be set by InitializeHeadsetInfo before any other member reads
        /// it.
        /// </summary>
        protected IAccessoryHeadsetLightingControlModel _accModel;
        protected OMENHeadsets HeadsetType;
        private ResourceDictionary _headSetResource;
        protected DelegateCommand<string> _modeMenuClickCommand;
        private DelegateCommand<MouseButtonEventArgs> _gridPreviewMouseDown;
        protected IMenuItem _picHeadSet;
        private bool _warningViewVisibility;
        /// <summary>
        /// Created lazily by InfoHelper, so _accModel must already be set on first access.
        /// </summary>
        private AccessoryAutoReportHelper _infoHelper;
        private CommonActionButtonViewModel _commonButtonDataContext;
        private OmenLightStudioDataContext _lightStudioDataContext;

        public abstract IMenuItem PicHeadSet { get; }

        protected abstract void InitializeHeadsetInfo();

        protected abstract string GetGAModuleName();

        protected abstract string GetGACategoryName();

        protected DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(OnLightingModeClick));

        public DelegateCommand<MouseButtonEventArgs> GridPreviewMouseDown => _gridPreviewMouseDown ?? (_gridPreviewMouseDown = new DelegateCommand<MouseButtonEventArgs>(OnGridPreviewMouseDown));


        public IMenuItem LEDMenuItem { get; set; }

        public bool WarningViewVisibility
        {
            get
            {
                return _warningViewVisibility;
            }

            set => SetProperty(ref _warningViewVisibility, value);
        }

        public virtual string WirelessLostConnectionText => IXVEVO.Omen.Core.UI.Common.Properties.Resources.Accessory_HeadsetDongleLostConnection;


        /// <summary>
        /// On first access, creates the auto-report helper for this headset type and routes its
        /// Wireless reports to WirelessStatusChange; later accesses return the same instance.
        /// </summary>
        protected AccessoryAutoReportHelper InfoHelper
        {
            get
            {
                if (_infoHelper == null)
                {
                    Dictionary<ReportType, Consts.ReceiveMsg> eventFuncs = new Dictionary<ReportType, Consts.ReceiveMsg>()
                        {
                            {ReportType.Wireless,WirelessStatusChange }
                        };
                    _infoHelper = new AccessoryAutoReportHelper((_accModel.GetHeadsetType()), eventFuncs, 30);

                }
                return _infoHelper;
            }
        }

        public string BackgroundImage { get; set; }
        public IMenuItem ModuleHeader { get; set; }
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        public string ModeMenuLabel { get; set; }
        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }

        /// <summary>
        /// Created on first access; the Discard and Apply buttons it exposes are shared by the
        /// Static and Animation controls, and Reset clicks also arrive through CommonButtonClick.
        /// </summary>
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, false);
                }
                return _commonButtonDataContext;
            }
        }

        /// <summary>
        /// Turns a button parameter string into a CommonButtonAction and sends one analytics event
        /// for it. If parsing fails, action keeps the enum's default value; a value outside the
        /// three cases leaves gaLabel empty, so SendCustomGAEvent logs an error instead of
        /// tracking. All the work happens synchronously, and the final await completes at once.
        /// </summary>
        public async Task CommonButtonClick(object param)
        {
            var gaLabel = string.Empty;
            Enum.TryParse(param as string, out CommonButtonAction action);

            switch (action)
            {
                case CommonButtonAction.ResetToDefault:
                    OnResetBtnClick(null);
                    gaLabel = GaConstants.ActionResetToDefaultClicked;
                    break;
                case CommonButtonAction.Discard:
                    OnCommonBtnClick(CommonButtonActions.Discard.ToString());
                    gaLabel = GaConstants.ActionDiscardClicked;
                    break;
                case CommonButtonAction.Apply:
                    OnCommonBtnClick(CommonButtonActions.Apply.ToString());
                    gaLabel = GaConstants.ActionApplyClicked;
                    break;
                default:
                    break;
            }
            SendCustomGAEvent(gaLabel);
            await Task.CompletedTask;
        }

        public OmenLightStudioDataContext LightStudioDataContext
        {
            get => _lightStudioDataContext;
            set => SetProperty(ref _lightStudioDataContext, value);
        }

        /// <summary>
        /// Marshals the reload and Apply onto the UI thread, because the caller may run on another
        /// thread.
        /// </summary>
        protected void BasicLightingCallback()
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                UpdateGUISettings();

                //We need to apply to light after light studio updated data and restore light studio default settings
                //otherwise, LS everride our memory settings after apply from LS.
                OnCommonBtnClick(CommonButtonActions.Apply.ToString());
            }));
        }

        public ControlContentDataContext ModeControl { get; set; }
        public BrightnessControl_4LevelViewModel BrightnessDataContext { get; set; }

        #region Initial View

        /// <summary>
        /// Builds the parts of the page that do not depend on the selected mode.
        /// InitializeHeadsetInfo runs first because every step after it reads _accModel. The mode
        /// menu and ModeControl must exist before InitializeViewModel calls InitilizeDefaultGUI,
        /// and the settings are loaded only at the end, so SaveData starts as a copy of the loaded
        /// BackupData.
        /// </summary>
        private void InitLightingCommonGUI()
        {
            InitializeHeadsetInfo();

            #region Speaker && Battery
            // Speaker models query their status synchronously at startup, blocking until
            // UpdateDeviceStatus finishes; a Handle of -1 leaves HeadsetAttached unchanged, and
            // any other value marks the device attached.
            if (_accModel is AccessorySpeakerLightingControlModel)
            {
                InfoHelper.UpdateDeviceStatus().Wait();
                _accModel.HeadseInfo.HIDIndex = InfoHelper.Handle;

                if (InfoHelper.Handle != -1)
                {
                    _accModel.HeadsetAttached = true;
                }
            }
            #endregion

            _headSetResource = _accModel.GetResourceDictionary();
            BackgroundImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            ModuleHeader = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Lighting,
                MenuStyle = Application.Current.Resources["StyleOCIntelTitle"] as Style,
            };

            ModeMenuCollection = GetLightingModeCollection();

            ModeControl = new ControlContentDataContext(_analyticsService, _accModel);

            var headsetCommonButtonCollection = new ObservableCollection<IMenuItem>()
            {
                CommonButtonDataContext.DiscardButton, CommonButtonDataContext.ApplyButton
            };
            ModeControl.StaticControl.CommonButtonCollection = headsetCommonButtonCollection;
            ((KBLightingBaseViewModel)ModeControl.AnimationControl).CommonButtonCollection = headsetCommonButtonCollection;

            Application.Current.MainWindow.Closing += MainWindow_Closing;
            IsActiveChanged += OnViewModelActiveChanged;
            BrightnessDataContext = new BrightnessControl_4LevelViewModel
            {
                BrightnessVisible = false,
                BrightnessChangeEnable = true,
                BrightnessLevel = LEDBrightnessLevel.Brightness_100,
            };
            BrightnessDataContext.OnBrightnessLevelChange += BrightnessDataContext_OnBrightnessLevelChange;
            _accModel.LoadUserSettings();
            _accModel.SaveData = _accModel.BackupData.JsonClone();
            BrightnessDataContext.BrightnessLevel = _accModel.BackupData.HeadsetLightingDatas[HeadsetLightingEnum.Static].LEDBrightness;
        }

        /// <summary>
        /// One brightness level applies to every lighting entry in SaveData, so a change rewrites
        /// all of them and re-enables Apply and Discard as the model reports. Until the animation
        /// control has a GUIAnimation, the change is ignored entirely, and the preview animation
        /// restarts only for modes other than Off and Audio.
        /// </summary>
        private void BrightnessDataContext_OnBrightnessLevelChange(LEDBrightnessLevel level)
        {
            if (ModeControl.AnimationControl.GUIAnimation == null)
            {
                return;
            }
            foreach (var v in _accModel.SaveData.HeadsetLightingDatas.Values)
            {
                v.LEDBrightness = level;
            }
            UpdateCommonBtnStatus();

            if (_accModel.SaveData.HeadsetLEDMode != HeadsetLightingEnum.Off && _accModel.SaveData.HeadsetLEDMode != HeadsetLightingEnum.Audio)
            {
                ModeControl.AnimationControl.GUIAnimation.AnimationBrightness = GetGUIAnimationBrightness(level);
                ModeControl.AnimationControl.GUIAnimation.StartAnimation();
            }
        }

        /// <summary>
        /// Maps the device brightness level to the on-screen animation level. Brightness_50,
        /// Brightness_75 and Brightness_100 map to the matching percent, and any other value falls
        /// back to Percent25; for example, Brightness_75 gives Percent75.
        /// </summary>
        protected BrightnessLevel GetGUIAnimationBrightness(LEDBrightnessLevel level)
        {
            BrightnessLevel brightnessLevel = BrightnessLevel.Percent25;
            switch (level)
            {
                case LEDBrightnessLevel.Brightness_50:
                    brightnessLevel = BrightnessLevel.Percent50;
                    break;
                case LEDBrightnessLevel.Brightness_75:
                    brightnessLevel = BrightnessLevel.Percent75;
                    break;
                case LEDBrightnessLevel.Brightness_100:
                    brightnessLevel = BrightnessLevel.Percent100;
                    break;
            };
            return brightnessLevel;
        }

        #endregion Initial View

        /// <summary>
        /// Builds the whole page during construction, then registers for system device-change
        /// notifications so that headset plug and unplug events reach DeviceChangeEventHandler.
        /// </summary>
        public BaseMainViewModel(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
            InitializeViewModel();
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
        }

        /// <summary>
        /// Acts only when the attached state from DeviceModel differs from the model's flag, so
        /// repeated notifications with no change do nothing. On attach, it calls Initialize every
        /// 500 ms until it returns a non-negative HID index. After the 100th call, whatever its
        /// result, it marks the headset detached and returns, so the wait lasts at least about 50
        /// seconds before giving up. A handle obtained in time is followed by GetFWHIDInfo.
        /// </summary>
        protected virtual async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            bool isAttached = (DeviceModel.Instance.IsAccessoryAttached(_accModel.GetHeadsetType()));

            if (this._accModel.HeadsetAttached != isAttached)
            {
                _accModel.HeadsetAttached = isAttached;
                if (isAttached)
                {
                    int retryCount = 0;
                    _accModel.HeadseInfo.HIDIndex = -1;
                    do
                    {
                        _accModel.HeadseInfo.HIDIndex = await AccessoryHeadSetHelper.Initialize(_accModel.HeadseInfo.PID, _accModel.HeadseInfo.VID, _accModel.HeadseInfo.CompareString);
                        this.LogInfo($"AccessoryHeadSet [{_accModel.HeadseInfo.HeadsetType}] Open HID {_accModel.HeadseInfo.HIDIndex} {retryCount}");
                        await Task.Delay(500);
                        retryCount += 1;
                        if (retryCount == 100)
                        {
                            _accModel.HeadsetAttached = false;
                            return;
                        }
                    }
                    while (_accModel.HeadseInfo.HIDIndex < 0);
                    _accModel.GetFWHIDInfo();

                }
                else
                {
                    this.LogInfo($"AccessoryHeadSet [{_accModel.HeadseInfo.HeadsetType}] UnAttached");
                    // Only a non-negative handle is released, and the GUI is then rebuilt from the
                    // backup settings.
                    if (_accModel.HeadseInfo.HIDIndex >= 0)
                    {
                        await AccessoryHeadSetHelper.UnInitialize(_accModel.HeadseInfo.HIDIndex);
                        this.InitilizeDefaultGUI(false);
                    }
                }
            }
        }


        /// <summary>
        /// Reports can arrive off the UI thread, so the warning flag is set through the dispatcher.
        /// The warning shows when the message is not a WirelessInfo or reports no connection.
        /// </summary>
        private void WirelessStatusChange(object sender, object msg)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                var wireless = msg as WirelessInfo;
                WarningViewVisibility = (wireless == null) || !wireless.IsConnected;
            }));

        }

        /// <summary>
        /// Runs during construction. LEDMenuItem needs the style from _headSetResource, and
        /// InitilizeDefaultGUI needs LEDMenuItem. InitilizeDefaultGUI's mode click may change
        /// SaveData.HeadsetLEDMode, so SaveData is then copied back into BackupData to make that
        /// state the baseline, and Apply and Discard start disabled.
        /// </summary>
        public virtual void InitializeViewModel()
        {
            InitLightingCommonGUI();

            LEDMenuItem = new SelectedZoneMenuItem
            {
                MenuStyle = _headSetResource["UILabel"] as Style,
                MenuVisibility = true,
            };
            InitilizeDefaultGUI();

            _accModel.BackupData = _accModel.SaveData.JsonClone();
            UpdateCommonBtnStatus(false);
        }

        /// <summary>
        /// Holds the profile-change subscription only while the page is active, so inactive pages
        /// do not reload on profile switches.
        /// </summary>
        private void OnViewModelActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        private void OnProfileChanged()
        {
            UpdateGUISettings();
        }

        /// <summary>
        /// Queues a full reload at Background priority. IsProfileChanged stays true for the whole
        /// reload and is cleared afterwards. SaveData is recloned after LoadUserSettings so that
        /// edits start from the loaded settings. With updateCurrentModeOnly true,
        /// InitilizeDefaultGUI rebuilds only the control for the committed mode. The brightness
        /// slider follows the committed mode's entry, and the buttons end disabled because the
        /// working copy now matches.
        /// </summary>
        protected void UpdateGUISettings(bool updateCurrentModeOnly = false)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
            {
                _accModel.IsProfileChanged = true;
                _accModel.LoadUserSettings();
                _accModel.SaveData = _accModel.BackupData.JsonClone();
                InitilizeDefaultGUI(updateCurrentModeOnly);

                if (BrightnessDataContext != null)
                {
                    BrightnessDataContext.BrightnessLevel = _accModel.BackupData.HeadsetLightingDatas[_accModel.BackupData.HeadsetLEDMode].LEDBrightness;
                }
                _accModel.IsProfileChanged = false;
                UpdateCommonBtnStatus(false);
            }));
        }

        /// <summary>
        /// Publishes the profile-saved event after settings are written by Apply or Reset.
        /// </summary>
        private void SetProfileNotifyEvent()
        {
            OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
        }

        private void OnDeviceChange(Boolean obj)
        {
            if (obj)
            {
                InitilizeDefaultGUI();
            }
        }

        /// <summary>
        /// When the main window closes, sends the committed BackupData setting to the headset, so a
        /// previewed but unapplied change does not stay on the device. This is skipped when the
        /// light studio data context is marked as a light studio item.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (LightStudioDataContext != null && LightStudioDataContext.IsLightStudioItem)
            {
                return;
            }

            HeadsetLightingData backupData = _accModel.BackupData.HeadsetLightingDatas[_accModel.BackupData.HeadsetLEDMode];
            _accModel.SetHeadsetLED(backupData);
        }

        #region INavigationAware

        /// <summary>
        /// Records the page view and queues a reload. The blinking indicator starts when SaveData's
        /// current mode is any animation effect other than Audio.
        /// </summary>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            ModuleAnalyticsBase.TrackView(GaConstants.ScreenNameLighting);
            UpdateGUISettings();

            if (_accModel.SaveData.HeadsetLEDMode != HeadsetLightingEnum.Audio
                && _accModel.SaveData.HeadsetLEDMode != HeadsetLightingEnum.Off
                && _accModel.SaveData.HeadsetLEDMode != HeadsetLightingEnum.Static)
            {
                ModeControl.AnimationControl.SetBlinkingAnimationStartStop(true);
            }
            if (LightStudioDataContext != null)
            {
                LightStudioDataContext.UpdateVisibility();
            }
        }

        /// <summary>
        /// Returning true makes navigation reuse this instance instead of creating a new view
        /// model.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Hides the tip and stops the blinking indicator when the user leaves the page.
        /// </summary>
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (ModeControl.AnimationControl.HeadsetLightingTip.MenuVisibility)
            {
                ModeControl.AnimationControl.HeadsetLightingTip.MenuVisibility = false;
            }
            ModeControl.AnimationControl.SetBlinkingAnimationStartStop(false);
        }
        #endregion INavigationAware

        #region Events Handler

        /// <summary>
        /// Maps the committed LED mode to a menu tab: Static and Off map to themselves, and every
        /// other value, including Audio, maps to Animation. The swatch takes the first Static
        /// color, so that list must not be empty because First throws on an empty list. With
        /// updateCurrentModeOnly true, only the control for the mapped tab is rebuilt, and Off
        /// rebuilds neither. The final mode click selects the tab and may preview on the device.
        /// </summary>
        protected void InitilizeDefaultGUI(bool updateCurrentModeOnly = false)
        {
            HeadsetLightingModesEnum mode = HeadsetLightingModesEnum.Animation;

            switch (_accModel.BackupData.HeadsetLEDMode)
            {
                case HeadsetLightingEnum.Static:
                    mode = HeadsetLightingModesEnum.Static;
                    break;
                case HeadsetLightingEnum.Off:
                    mode = HeadsetLightingModesEnum.Off;
                    break;
            }

            HeadSetRGBColor color = _accModel.BackupData.HeadsetLightingDatas[HeadsetLightingEnum.Static].LEDColors.First();
            (LEDMenuItem as SelectedZoneMenuItem).MenuBackgroundBrush = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));

            if (!updateCurrentModeOnly || mode == HeadsetLightingModesEnum.Static)
            {
                ModeControl.StaticControl.SetDefaultStatic(LEDMenuItem);
            }
            if (!updateCurrentModeOnly || mode == HeadsetLightingModesEnum.Animation)
            {
                ModeControl.AnimationControl.SetDefaultAnimation(LEDMenuItem);
            }
            OnLightingModeClick(mode.ToString());

        }

        /// <summary>
        /// Builds a group name from the headset type, for example "&lt;type&gt;LightingMode" for
        /// whatever HeadsetType is shown.
        /// </summary>
        protected string GetLightingModeGroupName()
        {
            return _accModel.HeadseInfo.HeadsetType.ToString() + "LightingMode";
        }

        /// <summary>
        /// Each item's MenuData is the HeadsetLightingModesEnum name, which OnLightingModeClick
        /// matches against and parses, so it must stay an exact enum name.
        /// </summary>
        protected virtual ObservableCollection<IMenuItem> GetLightingModeCollection()
        {
            var groupName = GetLightingModeGroupName();

            ObservableCollection<IMenuItem> modeCollection = new ObservableCollection<IMenuItem>()
            {
                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_Animation,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = HeadsetLightingModesEnum.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = groupName,
                },

                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_Static,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = HeadsetLightingModesEnum.Static.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = groupName,
                },

                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_Off,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = HeadsetLightingModesEnum.Off.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = groupName,
                },
            };

            return modeCollection;
        }

        /// <summary>
        /// Resets only the tab that is checked, and does nothing when no tab is checked. For
        /// Animation, every entry except Static and Off gets the factory show mode, colors and
        /// interval and is saved. The colors are cloned so that edits never reach FactoryData, and
        /// the flag passed to SaveUserSettings is true only for the Animation entry. Static resets
        /// only its colors. Brightness is not reset. With Off checked, nothing is changed, but the
        /// reload and notification still run.
        /// </summary>
        protected virtual void OnResetBtnClick(string obj)
        {
            IMenuItem selectedMode = ModeMenuCollection.FirstOrDefault(x => x.MenuChecked);
            if (selectedMode == null)
                return;

            HeadsetLightingModesEnum modeTypeEnum = (HeadsetLightingModesEnum)Enum.Parse(typeof(HeadsetLightingModesEnum), selectedMode.MenuData);
            if (modeTypeEnum == HeadsetLightingModesEnum.Animation)
            {
                _accModel.BackupData.HeadsetLEDMode = HeadsetLightingEnum.Animation;
                for (var index = 0; index < _accModel.BackupData.HeadsetLightingDatas.Count; index++)
                {
                    var kp = _accModel.BackupData.HeadsetLightingDatas.ElementAt(index);
                    var lightingType = kp.Key;

                    if (lightingType == HeadsetLightingEnum.Static || lightingType == HeadsetLightingEnum.Off) continue;

                    var data = kp.Value;
                    data.LEDShowMode = _accModel.FactoryData.HeadsetLightingDatas[lightingType].LEDShowMode;
                    data.LEDColors = _accModel.FactoryData.HeadsetLightingDatas[lightingType].LEDColors.JsonClone();
                    data.LEDinterval = _accModel.FactoryData.HeadsetLightingDatas[lightingType].LEDinterval;
                    _accModel.SaveUserSettings(data, lightingType == HeadsetLightingEnum.Animation);
                }

                _accModel.SetHeadsetLED(_accModel.BackupData.HeadsetLightingDatas[HeadsetLightingEnum.Animation]);
            }
            else if (modeTypeEnum == HeadsetLightingModesEnum.Static)
            {
                _accModel.BackupData.HeadsetLEDMode = HeadsetLightingEnum.Static;
                HeadsetLightingData data = _accModel.BackupData.HeadsetLightingDatas[HeadsetLightingEnum.Static];
                data.LEDColors = _accModel.FactoryData.HeadsetLightingDatas[HeadsetLightingEnum.Static].LEDColors.JsonClone();
                _accModel.SaveUserSettings(data, true);
                _accModel.SetHeadsetLED(data);
            }
            UpdateGUISettings(true);
            SetProfileNotifyEvent();
        }

        /// <summary>
        /// Expects one mode tab to be checked; its name is read first. Apply commits the working
        /// copy to BackupData, sends the committed mode's data to the device, persists it, and
        /// raises the rating and profile events. Discard copies BackupData back into SaveData,
        /// rebuilds the tab for the committed mode, resets the slider from the Static entry (all
        /// entries share one level), and resends the committed data to undo any preview. Both paths
        /// end by refreshing the button states.
        /// </summary>
        protected virtual void OnCommonBtnClick(string obj)
        {
            var guid = Guid.NewGuid().ToString();
            HeadsetLightingModesEnum modeTypeEnum =
            (HeadsetLightingModesEnum)Enum.Parse(typeof(HeadsetLightingModesEnum),
                ModeMenuCollection.FirstOrDefault(x => x.MenuChecked).MenuData);

            if (obj.Equals(CommonButtonActions.Apply.ToString()))
            {
                _accModel.BackupData = _accModel.SaveData.JsonClone();
                switch (modeTypeEnum)
                {
                    case HeadsetLightingModesEnum.Static:
                        ModeControl.StaticControl.SetDefaultStatic(LEDMenuItem);
                        break;

                    case HeadsetLightingModesEnum.Animation:
                        break;

                    case HeadsetLightingModesEnum.Off:
                        break;
                }

                HeadsetLightingData data = _accModel.BackupData.HeadsetLightingDatas[_accModel.BackupData.HeadsetLEDMode];
                _accModel.SetHeadsetLED(data);

                _accModel.SaveUserSettings(data,true);
                OmenPubSubEventBase<AppRatingConditionMetEvent,AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                SetProfileNotifyEvent();
            }
            else if (obj.Equals(CommonButtonActions.Discard.ToString()))
            {
                _accModel.SaveData = _accModel.BackupData.JsonClone();
                switch (_accModel.BackupData.HeadsetLEDMode)
                {
                    case HeadsetLightingEnum.Static:
                        HeadSetRGBColor color = _accModel.BackupData.HeadsetLightingDatas[HeadsetLightingEnum.Static].LEDColors.First();
                        (LEDMenuItem as SelectedZoneMenuItem).MenuBackgroundBrush = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));
                        ModeControl.StaticControl.SetDefaultStatic(LEDMenuItem);
                        OnLightingModeClick(HeadsetLightingModesEnum.Static.ToString());
                        break;
                    case HeadsetLightingEnum.Off:
                        OnLightingModeClick(HeadsetLightingModesEnum.Off.ToString());
                        break;
                    default:
                        ModeControl.AnimationControl.SetDefaultAnimation(LEDMenuItem);
                        OnLightingModeClick(HeadsetLightingModesEnum.Animation.ToString());
                        break;
                }

                BrightnessDataContext.BrightnessLevel = _accModel.BackupData.HeadsetLightingDatas[HeadsetLightingEnum.Static].LEDBrightness;
                _accModel.SetHeadsetLED(_accModel.BackupData.HeadsetLightingDatas[_accModel.BackupData.HeadsetLEDMode]);
            }
            UpdateCommonBtnStatus();
        }

        /// <summary>
        /// When an override returns false, mode clicks update only the GUI and SaveData and send
        /// nothing to the headset.
        /// </summary>
        protected virtual bool GetModeIsSupportPreview()
        {
            return true;
        }

        /// <summary>
        /// Checks the tab whose MenuData equals obj; First throws if none matches. A preview is
        /// sent only when the mode category actually changes. For example, Animation to Static
        /// sends the Static data, while Static to Static sends nothing. Switching to Animation
        /// sends the effect selected in the combo box only when coming from Static or Off.
        /// SaveData.HeadsetLEDMode is then set to the new mode or effect, which the Apply, Discard
        /// and brightness logic read later.
        /// </summary>
        private void OnLightingModeClick(string obj)
        {
            ModeMenuCollection.First(x => x.MenuData == obj).MenuChecked = true;
            HeadsetLightingModesEnum heasetMode = (HeadsetLightingModesEnum)Enum.Parse(typeof(HeadsetLightingModesEnum), obj);

            LEDMenuItem.MenuVisibility = true;
            ModeControl.AnimationControl.HeadsetLightingTip.MenuVisibility = false;
            var isSupportPreview = GetModeIsSupportPreview();
            BrightnessDataContext.BrightnessChangeEnable = true;

            switch (heasetMode)
            {
                case HeadsetLightingModesEnum.Static:

                    ModeControl.AnimationControl.SetBlinkingAnimationStartStop(false);
                    ModeControl.StaticControl.DatacontextVisible = true;
                    ModeControl.AnimationControl.DatacontextVisible = false;

                    if (isSupportPreview && (_accModel.SaveData.HeadsetLEDMode != HeadsetLightingEnum.Static))
                    {
                        HeadsetLightingData data = _accModel.SaveData.HeadsetLightingDatas[HeadsetLightingEnum.Static];
                        _accModel.SetHeadsetLED(data);

                    }
                    _accModel.SaveData.HeadsetLEDMode = HeadsetLightingEnum.Static;
                    ModeControl.StaticControl.UpdateGUIControl();
                    ModeControl.StaticControl.UpdateGUIAnimation();
                    break;

                case HeadsetLightingModesEnum.Animation:
                    ModeControl.StaticControl.DatacontextVisible = false;
                    ModeControl.AnimationControl.DatacontextVisible = true;

                    HeadsetLightingEnum animationEnum = ModeControl.AnimationControl.CurrentComboboxSelectEnum;
                    if (isSupportPreview)
                    {
                        if (_accModel.SaveData.HeadsetLEDMode == HeadsetLightingEnum.Static ||
                            _accModel.SaveData.HeadsetLEDMode == HeadsetLightingEnum.Off)
                        {
                            HeadsetLightingData data = _accModel.SaveData.HeadsetLightingDatas[animationEnum];
                            _accModel.SetHeadsetLED(data);
                        }
                    }
                    _accModel.SaveData.HeadsetLEDMode = animationEnum;

                    // The selected effect is identified by its localized menu name: Audio hides
                    // the color swatch, and Color Shift starts the blinking indicator.
                    ComboBoxMenuItem combobox = ModeControl.AnimationControl.AnimationCombobox as ComboBoxMenuItem;
                    if (combobox.MenuItemsSource[combobox.MenuSelectedIndex].MenuName.Equals(Properties.Resources.Text_Audio))
                    {
                        LEDMenuItem.MenuVisibility = false;
                    }
                    else if (combobox.MenuItemsSource[combobox.MenuSelectedIndex].MenuName.Equals(Properties.Resources.Text_ColorShift))
                    {
                        ModeControl.AnimationControl.SetBlinkingAnimationStartStop(true);
                    }
                    ModeControl.AnimationControl.UpdateGUIControl();
                    ModeControl.AnimationControl.UpdateGUIAnimation();
                    break;

                // Off hides both controls and the swatch, locks the brightness slider and stops
                // any running preview animation.
                case HeadsetLightingModesEnum.Off:
                    ModeControl.AnimationControl.SetBlinkingAnimationStartStop(false);
                    ModeControl.StaticControl.DatacontextVisible = false;
                    ModeControl.AnimationControl.DatacontextVisible = false;
                    LEDMenuItem.MenuVisibility = false;

                    if (isSupportPreview && (_accModel.SaveData.HeadsetLEDMode != HeadsetLightingEnum.Off))
                    {
                        HeadsetLightingData data = _accModel.SaveData.HeadsetLightingDatas[HeadsetLightingEnum.Off];
                        _accModel.SetHeadsetLED(data);
                    }
                    _accModel.SaveData.HeadsetLEDMode = HeadsetLightingEnum.Off;
                    BrightnessDataContext.BrightnessChangeEnable = false;

                    if (ModeControl.AnimationControl.GUIAnimation != null)
                    {
                        ModeControl.AnimationControl.GUIAnimation.AnimationVisibility = false;
                        ModeControl.AnimationControl.GUIAnimation.StopAnimation();
                    }
                    break;
            }

            // Speaker models hide the reset button in Off, because Off has nothing to reset.
            if (_accModel is AccessorySpeakerLightingControlModel)
            {
                var enableResetBtn = (heasetMode != HeadsetLightingModesEnum.Off);
                CommonButtonDataContext.ResetButton.MenuVisibility = enableResetBtn;
            }

            UpdateCommonBtnStatus();
        }

        /// <summary>
        /// Reports whether compareSettings differs from the committed setting of the committed
        /// mode. A null argument or a different LEDMode counts as a change. Two Off settings are
        /// always equal. Colors are compared channel by channel and in order, so a list with the
        /// same colors in another order differs. The interval counts only for LEDMode values
        /// ordered before Static in the enum.
        /// </summary>
        private bool DiffLightingSettings(HeadsetLightingData compareSettings)
        {
            HeadsetLightingData backupSettings = null;
            backupSettings = _accModel.BackupData.HeadsetLightingDatas[_accModel.BackupData.HeadsetLEDMode];
            if (compareSettings == null)
            {
                return true;
            }
            if (backupSettings.LEDMode != compareSettings.LEDMode)
            {
                return true;
            }
            if (compareSettings.LEDMode == HeadsetLightingEnum.Off)
            {
                return false;
            }
            if (backupSettings.LEDColors.Count != compareSettings.LEDColors.Count)
            {
                return true;
            }
            for (int index = 0; index < backupSettings.LEDColors.Count; index++)
            {
                if (compareSettings.LEDColors[index].R != backupSettings.LEDColors[index].R ||
                    compareSettings.LEDColors[index].G != backupSettings.LEDColors[index].G ||
                    compareSettings.LEDColors[index].B != backupSettings.LEDColors[index].B)
                {
                    return true;
                }
            }

            if (compareSettings.LEDMode < HeadsetLightingEnum.Static)
            {
                if (backupSettings.LEDinterval != compareSettings.LEDinterval)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Enables Apply and Discard as the model reports; the overload below sets both buttons and
        /// leaves the reset button untouched.
        /// </summary>
        private void UpdateCommonBtnStatus()
        {
            var isEnabled = _accModel.GetCommonBtnStatus();
            UpdateCommonBtnStatus(isEnabled);
        }

        private void UpdateCommonBtnStatus(bool isEnabled)
        {
            CommonButtonDataContext.DiscardButton.MenuEnabled = isEnabled;
            CommonButtonDataContext.ApplyButton.MenuEnabled = isEnabled;
        }

        /// <summary>
        /// While the tip is open, a click anywhere on the grid closes it and marks the event
        /// handled, so the click does not reach the control under it.
        /// </summary>
        private void OnGridPreviewMouseDown(MouseButtonEventArgs obj)
        {
            if (ModeControl.AnimationControl.HeadsetLightingTip.MenuVisibility)
            {
                ModeControl.AnimationControl.HeadsetLightingTip.MenuVisibility = false;
                obj.Handled = true;
            }
        }
        #endregion Events Handler

        #region GA Report

        /// <summary>
        /// Tracks one event tagged with this module's name as a custom dimension. An empty action
        /// is logged as an error and no event is sent.
        /// </summary>
        protected virtual void SendCustomGAEvent(string gaAction)
        {
            if (string.Empty != gaAction)
            {
                var customDimensions = new CustomDimensionsForSingleCall(_analyticsService);
                customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, GetGAModuleName(), false));
                CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(GetGACategoryName(), gaAction, GaConstants.LabelNA, 0, customDimensions, false);
            }
            else
            {
                this.LogError("gaAction is empty!! - " + gaAction);
            }
        }
        #endregion

        /// <summary>
        /// Never blocks the window from closing.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            return false;
        }

        /// <summary>
        /// Minimizing stops the blinking indicator and the preview animation. Restoring restarts
        /// the animation for modes other than Off and Audio, and restarts blinking only when the
        /// mode is not Static.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            if (state == WindowState.Minimized)
            {
                ModeControl.AnimationControl.SetBlinkingAnimationStartStop(false);
                ModeControl.AnimationControl.GUIAnimation?.StopAnimation();
                return;
            }

            if (_accModel.SaveData.HeadsetLEDMode != HeadsetLightingEnum.Off
                && _accModel.SaveData.HeadsetLEDMode != HeadsetLightingEnum.Audio)
            {
                if (_accModel.SaveData.HeadsetLEDMode != HeadsetLightingEnum.Static)
                {
                    ModeControl.AnimationControl.SetBlinkingAnimationStartStop(true);
                }
                ModeControl.AnimationControl.GUIAnimation?.StartAnimation();
            }
        }

        private bool _isActive;
        /// <summary>
        /// Raises IsActiveChanged only when the value actually changes, so the profile subscription
        /// is never added or removed twice in a row.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler IsActiveChanged;
    }
}
