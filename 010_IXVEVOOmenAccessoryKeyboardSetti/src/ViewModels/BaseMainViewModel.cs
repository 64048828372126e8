/*
 * Base view model for a keyboard settings page that keeps the shared Apply, Discard and Reset
 * buttons in step with a shared settings model, which holds applied and cached values per setting.
 * Child view models for game mode and key encryption write cached values into that model and
 * publish an event; this class reacts to the event by recomputing which buttons are enabled.
 * Navigation refreshes the device status, registers the auto-report handlers and rebuilds the
 * page, and leaving the page unregisters them. Subclasses must assign _model, and Initialize must
 * run before navigation or events arrive, because both _model and CommonActionButton are
 * dereferenced without checks.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AccessoryKeyboardSettingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.AccessoryKeyboardSettingModule.Enums;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Keyboard;
using Prism;
using Prism.Regions;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Core.Common.Events;
using Prism.Mvvm;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using Application = System.Windows.Application;
using IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.ViewModels
{
    public class BaseMainViewModel : BindableBase, INavigationAware, IActiveAware
    {
        /// <summary>
        /// True when the lost-connection view should be shown, meaning the keyboard is neither
        /// physically attached nor connected wirelessly.
        /// </summary>
        bool _wirelessLostViewVisibility;
        public bool WirelessLostViewVisibility
        {
            get => _wirelessLostViewVisibility;
            set => SetProperty(ref _wirelessLostViewVisibility, value);
        }
        public string WirelessLostConnectionText => Resources.Accessory_KeyboardDongleLostConnection;
        AccessoryAutoReportHelper _infoHelper;
        /// <summary>
        /// Created on first access, so _model must already be set at that point; it routes
        /// wireless-status reports and key-press reports to the two handlers below.
        /// </summary>
        AccessoryAutoReportHelper InfoHelper
        {
            get
            {
                if (_infoHelper == null)
                {
                    _infoHelper = new AccessoryAutoReportHelper(_model.Type, new() { { ReportType.KbdWirelessStatus, WirelessStatusChange }, { ReportType.KbdKeyPressAutoReport, KeyPressedAutoReport } });
                }
                return _infoHelper;
            }
        }

        CommonActionButtonViewModel _commonActionButton;
        public CommonActionButtonViewModel CommonActionButton
        {
            get => _commonActionButton;
            set => SetProperty(ref _commonActionButton, value);
        }
        public event EventHandler IsActiveChanged;
        bool _isActive;
        /// <summary>
        /// IsActiveChanged fires only on a real change, so the profile subscription is toggled once
        /// per transition rather than on every assignment.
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
        protected AccessoryKeyboardSettingControlModel _model;
        protected IRegionManager _regionManager;

        public BaseMainViewModel()
        {
            // The view model listens to its own activity event so that it follows profile changes
            // only while its page is active.
            IsActiveChanged += OnActiveChanged;
        }

        private void OnActiveChanged(object sender, EventArgs e)
        {
            // Subscribing only while active and unsubscribing when inactive stops a hidden page
            // from re-initializing itself when the profile switches.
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
            // A profile switch is handled like a fresh visit, by re-running the page
            // initialization.
            ModuleOnNavigatedInit();
        }

        KeyEncryptionControlViewModel _keyEncryptionControlDataContext;
        /// <summary>
        /// 键盘功能设置页面 - Key Encryption 功能设置页面的
        /// </summary>
        public KeyEncryptionControlViewModel KeyEncryptionControlDataContext
        {
            get { return _keyEncryptionControlDataContext; }
            set { SetProperty(ref _keyEncryptionControlDataContext, value); }
        }

        GameModeControlViewModel _gameModeControlDataContext;
        /// <summary>
        /// 游戏相关功能设置 - GameMode 功能设置页面ViewModel
        /// </summary>
        public GameModeControlViewModel GameModeControlDataContext
        {
            get { return _gameModeControlDataContext; }
            set { SetProperty(ref _gameModeControlDataContext, value); }
        }

        
        /// <summary>
        /// 初始化该主功能页面的通用配置
        /// 子类需要覆盖，并调用 base.Init
        /// </summary>
        public virtual void Initialize()
        {
            // CommonActionButton must exist before any call to UpdateCommonButtonEnabledStatus, so
            // this creation has to come before any navigation or published event.
            CommonActionButton = GetCommonActionButton(CommonButtonClick);
            // Accessory plug in / plug out event handler
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
            OmenPubSubEventBase<AccessoryKeyboardSettingEvent, EventData>.Instance.Subscribe(OnEventDataCallback);
        }

        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always returning true makes navigation reuse this instance instead of creating a new
            // one.
            return true;
        }
        public virtual async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The status is awaited first, so the visibility computed below reflects the refreshed
            // connection state.
            await InfoHelper.UpdateDeviceStatus();
            InfoHelper.RegisterEvents();
            WirelessLostViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;// For Wireless lost tooltip display
            // Initial Page Module Control
            ModuleOnNavigatedInit();
            // A fresh GUID per view lets the analytics view record and the App Center log entry be
            // matched to each other.
            var trackID = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.TrackView(trackID, GaConstants.ScreenNameSetting);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, ViewData={GaConstants.ScreenNameSetting}");
        }
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // This undoes the RegisterEvents call in OnNavigatedTo, so auto-reports stop reaching
            // the page once it is left.
            InfoHelper.UnRegisterEvents();
        }
        public virtual void ModuleOnNavigatedInit()
        {
            // The base version only refreshes the buttons; subclasses override it to reload their
            // child states.
            UpdateCommonButtonEnabledStatus();
        }

        /// <summary>
        /// 通用按钮初始化
        /// </summary>
        /// <returns></returns>
        CommonActionButtonViewModel GetCommonActionButton(CommonActionButtonViewModel.ButtonClickEvent callback)
        {
            // A freshly opened page has no pending edits, so Apply and Discard start disabled
            // while Reset stays available.
            return new CommonActionButtonViewModel(callback)
            {
                ApplyButton =
                {
                    MenuEnabled = false
                },
                DiscardButton =
                {
                    MenuEnabled = false
                },
                ResetButton =
                {
                    MenuEnabled = true
                }
            };
        }
        /// <summary>
        /// Reset, Apply, Discard 按钮点击事件
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task CommonButtonClick(object param)
        {
            var gaAction = string.Empty;
            var showTips = false;
            // param is expected to be the name of a CommonButtonAction member, and the parse
            // result is ignored; a failed parse leaves action at the enum's zero value.
            Enum.TryParse((string)param, out CommonButtonAction action);
            switch (action)
            {
                case CommonButtonAction.Reset:
                    // The storeFlash argument is true only when the current profile is the default
                    // profile.
                    DoResetToDefaultAction(ProfileManager.Instance.CurrentProfile.IsDefault);
                    showTips = true;
                    gaAction = GaConstants.ActionResetToDefaultClicked;
                    break;
                case CommonButtonAction.Discard:
                    DoDiscardAction();
                    gaAction = GaConstants.ActionDiscardClicked;
                    break;
                case CommonButtonAction.Apply:
                    DoApplyAction(ProfileManager.Instance.CurrentProfile.IsDefault);
                    showTips = true;
                    gaAction = GaConstants.ActionApplyClicked;
                    break;
                default:
                    break;
            }
            // The buttons are recomputed after each action, only Reset and Apply request the
            // saved-tips event, and an unmatched action leaves gaAction empty, which
            // SendCustomGAEvent logs as an error.
            UpdateCommonButtonEnabledStatus();
            PublishProfileSaveTips(showTips);
            SendCustomGAEvent(gaAction);
            // The work above is synchronous; awaiting a completed task only satisfies the async
            // Task signature expected by the button callback.
            await Task.CompletedTask;
        }
        public virtual void DoResetToDefaultAction(bool storeFlash)
        {
            // The base reset only reloads the page; subclasses override it to restore settings
            // first.
            ModuleOnNavigatedInit();
        }
        private void DoDiscardAction()
        {
            // Discard has no logic of its own, and since it is private, subclasses change its
            // effect only by overriding ModuleOnNavigatedInit.
            ModuleOnNavigatedInit();
        }
        /// <summary>
        /// The base Apply does nothing, so each subclass supplies the actual write.
        /// </summary>
        public virtual void DoApplyAction(bool storeFlash)
        {
        }
        protected virtual void UpdateCommonButtonEnabledStatus()
        {
            bool gameModeUnchanged = _model.AppliedGameMode == _model.CachedGameMode;
            bool keyEncryptionUnchanged = _model.AppliedKeyEncryptionState == _model.CachedKeyEncryptionState;

            // Apply and Discard are enabled when either setting's cached value differs from its
            // applied value; for example, applied game mode On with cached Off enables both, and
            // matching pairs for both settings disable both.
            CommonActionButton.ApplyButton.MenuEnabled = !gameModeUnchanged || !keyEncryptionUnchanged;
            CommonActionButton.DiscardButton.MenuEnabled = !gameModeUnchanged || !keyEncryptionUnchanged;
        }
        /// <summary>
        /// 检查该键盘是否已经是厂商出厂默认设置的状态
        /// </summary>
        /// <returns></returns>
        private bool ResetButtonCheck()
        {
            if (_model.CachedGameMode != FactorySettings.GameMode[_model.Type]) return true;
            if (_model.CachedKeyEncryptionState != FactorySettings.KeyEncryption[_model.Type]) return true;
            return false;
        }
        protected virtual void SendCustomGAEvent(string gaAction)
        {
            // An empty action means no button case matched, so the case is logged instead of
            // tracked.
            if (string.Empty != gaAction)
            {
                var trackID = Guid.NewGuid().ToString();
                // The custom dimension is set under the same track ID before the event, so the
                // event carries this page's module name.
                AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName, _model.GaModuleName);
                AnalyticsLocator.AnalyticsService.TrackEvent(trackID, GaConstants.CategoryKeyboard, gaAction, GaConstants.LabelNA, 0L);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={GaConstants.CategoryKeyboard}, Action={gaAction}");
            }
            else
            {
                this.LogError($"gaAction is empty!! - {gaAction}");
            }
        }
        protected virtual void PublishProfileSaveTips(bool showTips)
        {
            // Only Reset and Apply pass true, so Discard never publishes the saved-tips event.
            if (showTips)
            {
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }
        }
        public virtual async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // The ContainsKey check guards the indexer, so unknown PIDs are ignored; known PIDs
            // are acted on only when they map to this page's keyboard type.
            if (DeviceModel.PidTable.ContainsKey(obj.Pid) && DeviceModel.PidTable[obj.Pid] == _model.Type)
            {
                await InfoHelper.UpdateDeviceStatus();
                WirelessLostViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
            }
        }
        private void OnEventDataCallback(EventData data)
        {
            // Only events for this page's keyboard type are handled, and such events come from the
            // child view models' state setters.
            if (data.AccessoryType == _model.Type)
            {
                if (data.EventType == Enums.EventType.UpdateCommonButtonEnabledStatus)
                {
                    UpdateCommonButtonEnabledStatus();
                }
            }
        }
        private void WirelessStatusChange(object sender, object msg)
        {
            // Reports can arrive off the UI thread, so the property is set through the dispatcher.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // A message that is not WirelessInfo, or that has IsConnected false, compares as
                // not true and shows the lost-connection view.
                WirelessLostViewVisibility = (msg as WirelessInfo)?.IsConnected != true;
            });
        }
        private void KeyPressedAutoReport(object sender, object msg)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                ButtonPressedInfoReport report = (msg as ButtonPressedInfoReport);
                var state = OnOffSwitch.Off;
                switch (report.ButtonNumber)
                {
                    case ButtonPressedType.OMEN_KEY:
                        if (GameModeControlDataContext != null)
                        {
                            // For the OMEN key, status 0 maps to game mode On.
                            state = (report.ButtonStatus == 0) ? OnOffSwitch.On : OnOffSwitch.Off;
                            // The applied state is updated before the child's state is set, so
                            // when the child's setter copies the value into the cached state,
                            // applied equals cached and Apply and Discard stay disabled for this
                            // change.
                            _model.UpdateAppliedState(SettingTypes.GameMode, state);
                            GameModeControlDataContext.UpdateGameModeState(state);
                        }
                        break;
                    case ButtonPressedType.WIN_LOGO_KEY:
                        if (KeyEncryptionControlDataContext != null)
                        {
                            // The Windows logo key uses the opposite mapping: status 0 means key
                            // encryption Off.
                            state = (report.ButtonStatus == 0) ? OnOffSwitch.Off : OnOffSwitch.On;
                            _model.UpdateAppliedState(SettingTypes.KeyEncryption, state);
                            KeyEncryptionControlDataContext.UpdateKeyEncryptionState(state);
                        }
                        break;
                    default:
                        break;
                }
            });
        }
    }
}
