/*
 * Backs the power option page, which holds the logo lighting mode, the auto DRR switch and two
 * auto DRR warning banners. All of these are loaded from and saved to the "PowerOption" profile
 * storage. After a user change is stored, the page sends a message to a background process over a
 * per-session named pipe: one pipe for lighting and another for auto DRR. Settings are reloaded
 * when the profile changes and when the background sends a ReloadSettings command to this page's
 * own pipe server. Turning auto DRR on is stored only after a confirmation popup, while turning it
 * off is stored at once.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities.SmartAccessGraphicsHelp;
using IXVEVO.Omen.Core.Model.DataStructure.Modules;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.PowerOption.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.PowerOptionModule.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Diagnostics;
using System.Windows;
using static IXVEVO.Omen.Core.Model.DataStructure.Modules.PowerOption.Enums.LightingControl;


namespace IXVEVO.Omen.PowerOptionModule.ViewModels
{
    public class PowerOptionControlViewModel : BindableBase, INavigationAware
    {
        #region Class members
        private const string gaCategory = "PowerOptions";
        private PipeServerV2 _pipeServer;
        private readonly IPowerOptionControlModel _model;
        /// <summary>
        /// The value starts as ON, and GetStorageData writes this default to storage when the key
        /// is missing.
        /// </summary>
        private LightingControl _lightingControl = LightingControl.ON;
        #endregion Class members

        #region PipeClient
        /// <summary>
        /// The session ID suffix gives each Windows session its own pipe; for example, session 1
        /// gives "PowerOptionUiToBg1".
        /// </summary>
        private readonly PipeClientV2 pipeClient = new PipeClientV2("PowerOptionUiToBg" + Process.GetCurrentProcess().SessionId);
        #endregion PipeClient

        #region property - LightingControl
        /// <summary>
        /// Light allowed actions
        /// </summary>
        public LightingControl LightingControl
        {
            get => _lightingControl;
            set
            {
                // Nothing is stored, tracked or sent when the value is unchanged. A load from
                // storage that differs from the current value also passes through here, so it too
                // records an analytics event and sends the pipe message.
                if (_lightingControl != value)
                {
                    SetProperty(ref _lightingControl, value);
                    SendGaEvent();
                    // The value is stored before the pipe message goes out, and the message
                    // carries only FuncType BGC, not the mode itself.
                    Storage.SetValue("LightingControl", (int)_lightingControl);
                    pipeClient?.SendMsgAsync(new PerseusRevMsg() { FuncType = FuncTypeList.BGC });
                }
            }
        }

        /// <summary>
        /// Send GA event for logo lighting mode change
        /// </summary>
        private void SendGaEvent()
        {
            string idString = Guid.NewGuid().ToString();
            // Any value other than ON is reported as "Off".
            string action = _lightingControl.Equals(LightingControl.ON) ? "On" : "Off";
            AnalyticsLocator.AnalyticsService.TrackEvent(idString, gaCategory, "SelectLightingMode", action, 0);
            Core.Common.VSAppCenterLogger.Instance?.SendEvent("UIActivityEvent", $"TrackID={idString}, Category=PowerOptions, Action=SelectLightingMode");
        }
        #endregion property - LightingControl

        #region property - SanityCheckVM
        public StartupSanityCheckControlViewModel SanityCheckVM { get; set; }
        #endregion property - SanityCheckVM

        #region property - LightingControlVisibility
        /// <summary>
        /// In AIO SKUs, if we do not show this option we would display a blank portion on the page(As the portion is occupied), so we are using visibility to make it collapse. Based on injected. 
        /// </summary>
        public Visibility LightingControlVisibility => (DeviceModel.IsDesktop) ? Visibility.Visible : Visibility.Collapsed;
        #endregion property - LightingControlVisibility

        #region property - AutoDrrVisibility
        /// <summary>
        /// Desktop does not require show this option, so using visibility to make it collapse. Based on injected. 
        /// </summary>
        public Visibility AutoDrrVisibility => (DeviceModel.IsDesktop) ? Visibility.Collapsed : Visibility.Visible;
        #endregion property - AutoDrrVisibility

        #region property - TooltipControlVM
        private TooltipControlViewModel _tooltipAutoDrr;
        public TooltipControlViewModel TooltipAutoDrr
        {
            get
            {
                // The tooltip is built on first read and then reused, so its width, close button
                // and automation ID are set only once.
                if (_tooltipAutoDrr == null)
                {
                    _tooltipAutoDrr = new TooltipControlViewModel(Properties.Resources.Text_AutoDrrTooltip, PopMsgType.Normal, null,"","","");
                    _tooltipAutoDrr.InfoPopup.TextBlockWidth = 256;
                    _tooltipAutoDrr.InfoPopup.CloseButtonVisibility = true;
                    _tooltipAutoDrr.TipButton.MenuAutomationId = "PowerOptionAutoDrrTipButton";
                }
                return _tooltipAutoDrr;
            }
        }
        #endregion property - TooltipControlVM

        #region property - IsAutoDrrEnabled
        private bool _isAutoDrrEnabled;
        /// <summary>
        /// While true, the setter assigns the value directly. It is true only during
        /// UpdateIsAutoDrrEnabledByProgram.
        /// </summary>
        protected bool _updateIsAutoDrrEnabledByProgram = false;
        public bool IsAutoDrrEnabled
        {
            get => _isAutoDrrEnabled;
            set
            {
                // Program updates skip both the popup and the save, because they come either from
                // storage or from the popup's OK handler, which saves separately.
                if (_updateIsAutoDrrEnabledByProgram)
                {
                    SetProperty(ref _isAutoDrrEnabled, value);
                }
                else
                {
                    if (value == true) //need show confirm popup when user change from OFF to ON by manual.
                    {
                        // The backing field is not changed here, so auto DRR stays off until the
                        // popup's OK command runs.
                        AutoDrrConfirmPopupVisibility = Visibility.Visible;
                    }
                    else
                    {
                        // Turning auto DRR off needs no confirmation, so it is saved and announced
                        // to the background at once.
                        SetProperty(ref _isAutoDrrEnabled, value);
                        SaveIsAutoDrrEnabled(value);
                    }
                }
            }
        }

        private void SaveIsAutoDrrEnabled(bool value)
        {
            // The value is stored as 0 or 1 before sending, and the pipe message carries only the
            // IsAutoDrrEnabled command, not the value.
            Storage.SetValue("IsAutoDrrEnabled", Convert.ToInt32(value));

            var msgParam = new PerformanceControlMsg
            {
                Command = (int)PerformanceControlCmd.IsAutoDrrEnabled
            };

            pipeClient2?.SendMsgAsync(new PerseusRevMsg() { SendParameter = msgParam });
        }

        protected void UpdateIsAutoDrrEnabledByProgram(bool value)
        {
            // The flag is set and cleared around the assignment so that the setter takes its
            // program branch.
            _updateIsAutoDrrEnabledByProgram = true;
            IsAutoDrrEnabled = value;
            _updateIsAutoDrrEnabledByProgram = false;
        }
        #endregion - IsAutoDrrEnabled

        #region property - IsAutoDrrDiscreteWarningVisible
        private bool _isAutoDrrDiscreteWarningVisible;
        public bool IsAutoDrrDiscreteWarningVisible
        {
            get => _isAutoDrrDiscreteWarningVisible;
            set
            {
                SetProperty(ref _isAutoDrrDiscreteWarningVisible, value);
            }
        }

        /// <summary>    
        /// mean now is in discrete mode, let display  
        /// </summary>    
        public void AutoDrrDiscreteWarningLinkClick()
        {
            // Publishes a navigation request for "HomeControl", targeting
            // SmartAccessGraphicsControl when the device type supports Smart Access Graphics and
            // GraphicsSwitcherControl otherwise.
            FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs("HomeControl", SAGHelper.IsSmartAccessGraphicsSupport(DeviceModel.DeviceType.ToString()) ? "SmartAccessGraphicsControl" : "GraphicsSwitcherControl"));
        }
        #endregion property - IsAutoDrrDiscreteWarningVisible

        #region property - IsAutoDrrWarningVisible
        private bool _isAutoDrrWarningVisible;
        public bool IsAutoDrrWarningVisible
        {
            get => _isAutoDrrWarningVisible;
            set
            {
                SetProperty(ref _isAutoDrrWarningVisible, value);
            }
        }

        private DelegateCommand _autoDrrWarningCloseCommand;
        public DelegateCommand AutoDrrWarningCloseCommand => _autoDrrWarningCloseCommand ?? (_autoDrrWarningCloseCommand = new DelegateCommand(AutoDrrWarningCloseClick));
        /// <summary>
        /// mean now is in discrete mode, let display 
        /// once click "X" (2nd AutoDrr banner) should keep 2nd banner hidden prior to switching to discrete mode (from discrete to hybrid)
        /// </summary>
        private void AutoDrrWarningCloseClick()
        {
            // Stores 0, so GetStorageData keeps this banner hidden on later loads until a nonzero
            // value is written to the key.
            Storage.SetValue("AutoDrrWarning", Convert.ToInt32(false));
            IsAutoDrrWarningVisible = false;
        }
        #endregion

        #region property - AutoDrrConfirmPopupVisibility
        private Visibility _autoDrrConfirmPopupVisibility = Visibility.Collapsed;
        public Visibility AutoDrrConfirmPopupVisibility
        {
            get => _autoDrrConfirmPopupVisibility;
            set
            {
                SetProperty(ref _autoDrrConfirmPopupVisibility, value);
            }
        }

        private DelegateCommand _autoDrrConfirmPopupOkCommand;
        public DelegateCommand AutoDrrConfirmPopupOkCommand => _autoDrrConfirmPopupOkCommand ?? (_autoDrrConfirmPopupOkCommand = new DelegateCommand(AutoDrrConfirmPopupOkClick));

        private void AutoDrrConfirmPopupOkClick()
        {
            AutoDrrConfirmPopupVisibility = Visibility.Collapsed;
            // The field is set without passing through the popup branch, then saved and announced
            // to the background.
            UpdateIsAutoDrrEnabledByProgram(true); // isAutoDrrEnabled value is not update by a value of checkbox , so need update here.
            SaveIsAutoDrrEnabled(true);
            AutoDrrWarningCloseClick(); // close second banner as Check AUTO DRR now if enabled
        }

        private DelegateCommand _autoDrrConfirmPopupCancelCommand;
        public DelegateCommand AutoDrrConfirmPopupCancelCommand => _autoDrrConfirmPopupCancelCommand ?? (_autoDrrConfirmPopupCancelCommand = new DelegateCommand(AutoDrrConfirmPopupCancelClick));

        private void AutoDrrConfirmPopupCancelClick()
        {
            // Cancel only hides the popup: nothing is stored and the switch keeps its previous
            // state.
            AutoDrrConfirmPopupVisibility = Visibility.Collapsed;
        }
        #endregion property - AutoDrrConfirmPopupVisibility


        #region Variable - PipeClient2
        /// <summary>
        /// A second session-suffixed pipe carries auto DRR changes. Like pipeClient it is a field
        /// initializer, so it exists before the constructor body runs.
        /// </summary>
        private readonly PipeClientV2 pipeClient2 = new PipeClientV2("PowerOptionUiToPerformanceControlBg" + Process.GetCurrentProcess().SessionId);
        #endregion Variable - PipeClient2

        #region Constructor
        public PowerOptionControlViewModel(IPowerOptionControlModel model)
        {
            _model = model;
            // Settings load before the profile subscription and before the pipe server starts, so
            // any reload request arrives after the initial load.
            GetStorageData();
            ProfileManager.Instance.SubscribeProfileChanged(new ProfileChangeHandler(OnProfileChanged));

            SanityCheckVM = new StartupSanityCheckControlViewModel();

            // Listens on "PerformanceControlBgToPowerOptionUi" plus the session ID and hands each
            // received object to ReceivePipeMsg.
            _pipeServer = new PipeServerV2("PerformanceControlBgToPowerOptionUi" + Process.GetCurrentProcess().SessionId, (obj) => ReceivePipeMsg(obj));
            _pipeServer.StartServer();
        }

        protected virtual void ReceivePipeMsg(object obj)
        {
            // Expects a PerseusRevMsg whose SendParameter is a PerformanceControlMsg. Only the
            // ReloadSettings command triggers a reload; other commands are ignored.
            PerseusRevMsg receivedMsg = obj as PerseusRevMsg;
            var msgParam = receivedMsg.SendParameter as PerformanceControlMsg;
            var cmd = msgParam.Command;
            if (cmd == (int)PerformanceControlCmd.ReloadSettings)
            {
                GetStorageData();
            }
        }
        #endregion Constructor

        #region Private methods

        #region Method - Storage
        /// <summary>
        /// The field is static, so all instances of this view model share one storage object,
        /// created on first use for the "PowerOption" profile.
        /// </summary>
        private static IStorage _storage;
        private static IStorage Storage
        {
            get
            {
                if (_storage == null)
                {
                    _storage = ProfileFactory.CreateProfileStorage("PowerOption");
                }
                return _storage;
            }
        }

        #endregion Method - Storage

        /// <summary>
        ///  Invoked when profile has changed for the module
        /// </summary>
        private void OnProfileChanged()
        {
            GetStorageData();
            this.LogInfo(string.Format("[PowerOption] OnProfileChanged : Light Control is " + LightingControl.ToString()));
        }

        /// <summary>
        /// Retrieves the settings from storage and populates the model.
        /// </summary>
        private void GetStorageData()
        {
            try
            {
                // This step runs first because the AutoDrrWarning step below reads
                // IsAutoDrrDiscreteWarningVisible. On desktops it is skipped, and the warning
                // keeps its earlier value, which is false at start.
                if (AutoDrrVisibility == Visibility.Visible)
                {
                    IsAutoDrrDiscreteWarningVisible = _model.IsGraphicsSwitcherDiscreteMode();
                }

                if (Storage.IsExist("LightingControl"))
                {
                    LightingControl = (LightingControl)Storage.GetValue("LightingControl");
                }
                else
                {
                    // A missing key is written with the current value so the next load finds it;
                    // on first run that value is ON.
                    Storage.SetValue("LightingControl", (int)LightingControl);
                }

                if (Storage.IsExist("IsAutoDrrEnabled"))
                {
                    UpdateIsAutoDrrEnabledByProgram(Convert.ToBoolean(Storage.GetValue("IsAutoDrrEnabled")));
                }
                else
                {
                    // On first run the device default is stored as 0 or 1 and applied without the
                    // confirmation popup.
                    Storage.SetValue("IsAutoDrrEnabled", Convert.ToInt32(DeviceModel.DefaultAutoDrr));
                    UpdateIsAutoDrrEnabledByProgram(DeviceModel.DefaultAutoDrr);
                }

                if (Storage.IsExist("AutoDrrWarning"))
                {
                    // The banner shows only when auto DRR is visible, the discrete warning is
                    // hidden, and the stored flag is nonzero. For example, a stored 1 in discrete
                    // mode still gives false, so at most one of the two banners shows.
                    IsAutoDrrWarningVisible = (AutoDrrVisibility == Visibility.Visible) && (!IsAutoDrrDiscreteWarningVisible) && (Convert.ToBoolean(Storage.GetValue("AutoDrrWarning"))); 
                }
                else
                {
                    // The flag defaults to 0, so the banner stays hidden until a nonzero value is
                    // stored.
                    IsAutoDrrWarningVisible = false;
                    Storage.SetValue("AutoDrrWarning", Convert.ToInt32(false));
                }
            }
            catch (Exception ex)
            {
                // A failure skips the remaining steps, and values set before the failing step stay
                // in place.
                this.LogError("[PowerOption] GetStorageData exception = " + ex.Message);
            }
        }
        #endregion Private methods

        #region INavigationAware Implementation
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The sanity check runs on every navigation to the page, not only the first.
            SanityCheckUtilities.RunSanityCheck(SanityCheckVM);
            string id = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.TrackEvent(id, gaCategory, "Launch", GaConstants.LabelNA, 0);

            // The Launch event above uses its own ID, while this second ID links the module-name
            // dimension, the page view and the logger event.
            id = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(id, GaConstants.Cd19_ModuleName, gaCategory);
            AnalyticsLocator.AnalyticsService.TrackView(id, "/PowerOptions");
            Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={id}, Category=PowerOptions, Action=Launch");
        }

        /// <summary>
        /// Returning true lets Prism reuse the existing view and view model on each navigation.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) { return true; }
        public void OnNavigatedFrom(NavigationContext navigationContext) { }
        #endregion INavigationAware Implementation
    }
}
