/*
 * Backs the AMD overclocking page, whose model supplies the page's menu items and CPU data. The
 * constructor wires a PropertyChanged handler, builds the memory sub-view-model and works out a
 * page state: CPU overclocking, memory overclocking, both or neither. It derives that state from
 * platform features, the CPU's name and a WMI memory query. ControlLoaded then initializes the
 * model asynchronously and, depending on the resulting running state, shows the sanity-check
 * panel, an error message or the model's menu items. Later CPU readings arrive through a pub-sub
 * event and replace the bound info collection.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OverclockingAMDModule.Models;
using IXVEVO.Omen.OverclockingAMDModule.Views;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.OverclockingAMDModule.ViewModels
{
    public partial class OverclockingAMDControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Model shared with the memory sub-view-model; it supplies every menu item, collection and
        /// the CPU-tracking switch used here.
        /// </summary>
        private IOverclockingAMDModel _amdModel;

        private const string GroupName = "AMDOC";
        /// <summary>
        /// Page mode set once in InitializeAMDOCPage: 0 means neither feature is available, 1 CPU
        /// overclocking only, 2 CPU and memory, and -1 memory only. The value -1 also makes
        /// ControlLoaded skip model initialization and the IsUpdateOC handler ignore changes.
        /// </summary>
        private int ocPageStates = 0;

        private string _backgroundImage;
        private ObservableCollection<MenuItem> _titleCollection;
        private ObservableCollection<CPUInfoMenuItem> _ocInfoCollection;
        private ObservableCollection<IMenuItem> _ocButtonCollection;
        private IMenuItem _tutorialVisible;
        private IMenuItem _completeTutorialItem;
        private IMenuItem _warningVisible;
        private ObservableCollection<SectionContentMenuItem> _sectionItemsCollection;
        private ObservableCollection<IMenuItem> _welcomeTitleCollection;
        private ObservableCollection<WelcomeContentMenuItem> _welcomeContentCollection;
        private ObservableCollection<IMenuItem> _welcomeButtonCollection;
        private IMenuItem _newFeatureCommingItem;
        private ObservableCollection<IMenuItem> _newFeatureDescription;
        private IMenuItem _tutorialImage;
        private ObservableCollection<IMenuItem> _tutorialDescCollection;
        private IMenuItem _tutorialStartItem;
        private IMenuItem _tutorialExpertDescriptionItem;
        private IMenuItem _tutorialSkipItem;
        private IMenuItem _waringMsgItem;
        private IMenuItem _noRemindMeAgainItem;
        private ObservableCollection<IMenuItem> _warningButtonCollection;
        private IMenuItem _restoreVisibile;
        private IMenuItem _restoreMsgItem;
        private ObservableCollection<IMenuItem> _restoreButtonCollection;

        /// <summary>
        /// Result of the model's InitializeAsync. While it is Normal or FirstUse, ControlLoaded
        /// returns before doing any work.
        /// </summary>
        private OverclockRunningState _runningState;

        private TutorialState _toturialState;

        private bool _isUpdateOC;
        /// <summary>
        /// Starts true, so the OC actions begin unblocked until something sets IsOCActionNoBlocked
        /// to false.
        /// </summary>
        private bool _isOCActionNonBlocked = true;

        private DelegateCommand _clearAllInfoToolTipCommand;
        private DelegateCommand _loadedCommand;

        /// <summary>
        /// Re-entry guard for ControlLoaded, held across its awaits and cleared at the end.
        /// </summary>
        private bool _isLoading = false;

        /// <summary>
        /// Sanity-check panel for the AMD SDK. It starts hidden and is shown only when model
        /// initialization reports InitializeFailed.
        /// </summary>
        private StartupSanityCheckControlViewModel _sanityCheckVM;
        private DelegateCommand<string> _topNavMenuClickCommand;

        public OverclockingAMDControlViewModel(IOverclockingAMDModel amdModel)
        {
            _amdModel = amdModel;
            SanityCheckVM = new StartupSanityCheckControlViewModel();
            SanityCheckVM.OmenSdkUpdateType = OmenSdkUpdateType.AMDSDK;
            SanityCheckVM.ControlVisibility = Visibility.Hidden;

            // Handler that reacts to this object's own property changes. Prism's SetProperty
            // raises the event only when a value actually changes, so each branch runs once per
            // real change.
            PropertyChanged += (sender, propArgs) =>
            {
                switch (propArgs.PropertyName)
                {
                    case nameof(IsUpdateOC):
                        bool isUpdateOC = (sender as OverclockingAMDControlViewModel).IsUpdateOC;
                        // Memory-only pages turn CPU tracking off during initialization, and this
                        // keeps a later IsUpdateOC change from turning it back on.
                        if (this.ocPageStates == -1)
                        {
                            break;
                        }
                        if (isUpdateOC)
                        {
                            _amdModel.TrackingCPUInfo = true;
                        }
                        else
                        {
                            _amdModel.TrackingCPUInfo = false;
                        }
                        break;
                    case nameof(TutorialState):
                        var toturialState = (sender as OverclockingAMDControlViewModel).TutorialState;
                        OnTutorialStatusChanged(toturialState);
                        break;
                    case nameof(IsOCActionNoBlocked):
                        var isOCActionNonBlocked = (sender as OverclockingAMDControlViewModel).IsOCActionNoBlocked;
                        OnNonBlockedStatusChanged(isOCActionNonBlocked);
                        break;
                    default:
                        break;
                }
            };

            _backgroundImage = _amdModel.BackgroundImage;
            // A failure during page setup is logged, with the inner exception's message if there
            // is one, and the constructor still goes on to subscribe to the events below.
            try
            {
                this.InitializeAMDOCPage();
            }
            catch (Exception ex)
            {
                LogWriter<OverclockingAMDControlViewModel>.log_info("OCAMD InitializeAMDOCPage error " + ex.Message, ".ctor");
                if (ex.InnerException != null)
                {
                    LogWriter<OverclockingAMDControlViewModel>.log_info("OCAMD InitializeAMDOCPage error INNER [" + ex.InnerException.Message + "]", ".ctor");
                }
            }

            // The first subscription receives fresh CPU info collections, and the second receives
            // UI action packets handled by OnUIEventFired.
            OmenPubSubEventBase<OverclockingSelectEvent<ObservableCollection<CPUInfoMenuItem>>, ObservableCollection<CPUInfoMenuItem>>.Instance.Subscribe(OnCPUInfoUpdate);
            OmenPubSubEventBase<OverclockingSelectEvent<UIActionPacket>, UIActionPacket>.Instance.Subscribe(OnUIEventFired);
        }

        /// <summary>
        /// Works out ocPageStates, sets the memory description, error text and top navigation to
        /// match it, and then runs ControlLoaded once. Example: the platform lists Overclocking and
        /// the CPU is in OCCPUList, giving 1; the WMI query succeeds, giving 2, so the top
        /// navigation menu is built.
        /// </summary>
        private void InitializeAMDOCPage()
        {
            this.MemoryControl = new OverclockingAMDMemoryControlViewModel(_amdModel);
            // The XMP description starts hidden and is shown only for the memory-only state in the
            // switch below.
            this.MemoryControl.XMPDesc.MenuVisibility = false;

            this.OCPageError = new MenuItem() { MenuVisibility = false };
            
            SSIDInfo thisProduct = DeviceModel.OmenPlatform.ProductNum.FirstOrDefault((x) => x.SSID.Equals(DeviceModel.ThisSystemID));
            // && binds tighter than ||, so overclocking is enabled either when the product's
            // plug-able features list it, or when the platform's own feature list does.
            if (thisProduct.PlugAbleFeatures != null && thisProduct.PlugAbleFeatures.Contains(DeviceEnums.DeviceFeature.Overclocking.ToString()) ||
                DeviceModel.OmenPlatform.Feature.Contains(DeviceEnums.DeviceFeature.Overclocking.ToString()))
            {
                this.ocPageStates = 1;

                // A product that has a CPU list but lacks the fourth part of this processor's name
                // drops back to 0. A null list leaves CPU overclocking enabled.
                if (thisProduct.OCCPUList != null && !thisProduct.OCCPUList.Contains(HardwareInfo.ProcessorNameParts[3]))
                {
                    this.ocPageStates = 0;
                }
            }

            // Memory support moves the state away from zero in its own direction: 1 becomes 2, and
            // 0 becomes -1.
            if (this.InitializeMemoryOCPage())
            {
                if (this.ocPageStates > 0)
                {
                    this.ocPageStates += 1;
                }
                else
                {
                    this.ocPageStates -= 1;
                }
            }

            switch (this.ocPageStates)
            {
                case -1:
                    this.MemoryControl.XMPDesc.MenuVisibility = true;
                    _amdModel.TrackingCPUInfo = false;
                    break;
                case 1:
                    this.MemoryControl.XMPDesc.MenuVisibility = false;
                    break;
                case 2:
                    this.TopNavMenuCollection = GetTopNavMenuCollection();
                    this.MemoryControl.XMPDesc.MenuVisibility = false;
                    break;
                // State 0, reached when neither CPU nor memory overclocking is available. It shows
                // the error page text and stops CPU tracking.
                default:
                    this.OCPageError.MenuName = OCAMDHSAClient.Instance.GetErrorPageString("We Can't Get Overclocking CPU and Overclocking Memory On This Platform.");
                    this.OCPageError.MenuVisibility = true;
                    _amdModel.TrackingCPUInfo = false;
                    break;
            }
            LogWriter<OverclockingAMDControlViewModel>.log_info(string.Format("OCAMD ocPageStates [{0}]", this.ocPageStates), nameof(InitializeAMDOCPage));

            // ControlLoaded is async void, so the constructor does not wait for the model's
            // initialization to finish.
            this.ControlLoaded();
        }

        /// <summary>
        /// Returns false if the WMI query fails, leaving the memory controls unchanged. Otherwise
        /// it fills in mode labels and hides one mode's border, then returns true.
        /// </summary>
        bool InitializeMemoryOCPage()
        {
            bool isInittialized = false;

            if (!_amdModel.GetMemoryInfoFromWMI(out int currentMode, out List<int> supportedModes))
            {
                return isInittialized;
            }

            // Needs at least two supported modes. The "2400" and "2800" text in the resource
            // string is replaced with the first and second values. For example, modes [3200, 3600]
            // give a description with 3200 and 3600, and those become the labels of XMP modes 0
            // and 1.
            if(supportedModes != null && supportedModes.Count > 1)
            {
                string freqNum = Resources.Text_XMP_Learn_more_Desc2.Replace("2400", supportedModes[0].ToString())
                    .Replace("2800", supportedModes[1].ToString());
                this.MemoryControl.LearnMoreDescCollection[1].MenuName = freqNum;
                this.MemoryControl.XMPModeCollection[0].ModeInfoCollection[0].MenuName = supportedModes[0].ToString();
                this.MemoryControl.XMPModeCollection[1].ModeInfoCollection[0].MenuName = supportedModes[1].ToString();
            }

            // In Default mode, mode 1's border is hidden; in Turbo mode, mode 0's border is
            // hidden. Any other value leaves both borders as they were.
            switch ((XMPMode)currentMode)
            {
                case XMPMode.Default:
                    this.MemoryControl.XMPModeCollection[1].ModeBorder.MenuVisibility = false;
                    break;
                case XMPMode.Turbo:
                    this.MemoryControl.XMPModeCollection[0].ModeBorder.MenuVisibility = false;
                    break;
            }

            isInittialized = true;

            return isInittialized;
        }

        public string BackgroundImage
        {
            get { return _backgroundImage; }
            set { SetProperty(ref _backgroundImage, value); }
        }

        public ObservableCollection<MenuItem> TitleCollection
        {
            get { return _titleCollection; }
            set { SetProperty(ref _titleCollection, value); }
        }

        public ObservableCollection<CPUInfoMenuItem> OCInfoCollection
        {
            get { return _ocInfoCollection; }
            set { SetProperty(ref _ocInfoCollection, value); }
        }

        public ObservableCollection<IMenuItem> OCButtonCollection
        {
            get { return _ocButtonCollection; }
            set { SetProperty(ref _ocButtonCollection, value); }
        }

        public IMenuItem TutorialVisible
        {
            get { return _tutorialVisible; }
            set { SetProperty(ref _tutorialVisible, value); }
        }

        public IMenuItem CompleteTutorialItem
        {
            get { return _completeTutorialItem; }
            set { SetProperty(ref _completeTutorialItem, value); }
        }


        public IMenuItem WarningVisible
        {
            get { return _warningVisible; }
            set { SetProperty(ref _warningVisible, value); }
        }

        public ObservableCollection<SectionContentMenuItem> SectionItemsCollection
        {
            get { return _sectionItemsCollection; }
            set { SetProperty(ref _sectionItemsCollection, value); }
        }

        public ObservableCollection<IMenuItem> WelcomeTitleCollection
        {
            get { return _welcomeTitleCollection; }
            set { SetProperty(ref _welcomeTitleCollection, value); }
        }

        public ObservableCollection<WelcomeContentMenuItem> WelcomeContentCollection
        {
            get { return _welcomeContentCollection; }
            set { SetProperty(ref _welcomeContentCollection, value); }
        }

        public ObservableCollection<IMenuItem> WelcomeButtonCollection
        {
            get { return _welcomeButtonCollection; }
            set { SetProperty(ref _welcomeButtonCollection, value); }
        }

        public IMenuItem NewFeatureCommingItem
        {
            get { return _newFeatureCommingItem; }
            set { SetProperty(ref _newFeatureCommingItem, value); }
        }

        public ObservableCollection<IMenuItem> NewFeatureDescription
        {
            get { return _newFeatureDescription; }
            set { SetProperty(ref _newFeatureDescription, value); }
        }

        public IMenuItem TutorialImage
        {
            get { return _tutorialImage; }
            set { SetProperty(ref _tutorialImage, value); }
        }

        public ObservableCollection<IMenuItem> TutorialDescCollection
        {
            get { return _tutorialDescCollection; }
            set { SetProperty(ref _tutorialDescCollection, value); }
        }

        public IMenuItem TutorialStartItem
        {
            get { return _tutorialStartItem; }
            set { SetProperty(ref _tutorialStartItem, value); }
        }

        public IMenuItem TutorialExpertDescriptionItem
        {
            get { return _tutorialExpertDescriptionItem; }
            set { SetProperty(ref _tutorialExpertDescriptionItem, value); }
        }

        public IMenuItem TutorialSkipItem
        {
            get { return _tutorialSkipItem; }
            set { SetProperty(ref _tutorialSkipItem, value); }
        }

        public IMenuItem WaringMsgItem
        {
            get { return _waringMsgItem; }
            set { SetProperty(ref _waringMsgItem, value); }
        }

        public IMenuItem NoRemindMeAgainItem
        {
            get { return _noRemindMeAgainItem; }
            set { SetProperty(ref _noRemindMeAgainItem, value); }
        }

        public ObservableCollection<IMenuItem> WarningButtonCollection
        {
            get { return _warningButtonCollection; }
            set { SetProperty(ref _warningButtonCollection, value); }
        }

        public IMenuItem RestoreVisibile
        {
            get { return _restoreVisibile; }
            set { SetProperty(ref _restoreVisibile, value); }
        }

        public IMenuItem RestoreMsgItem
        {
            get { return _restoreMsgItem; }
            set { SetProperty(ref _restoreMsgItem, value); }
        }

        public ObservableCollection<IMenuItem> RestoreButtonCollection
        {
            get { return _restoreButtonCollection; }
            set { SetProperty(ref _restoreButtonCollection, value); }
        }
        /// <summary>
        /// ControlLoaded reads this property to decide whether to load, which analytics view to
        /// record and what to log.
        /// </summary>
        public OverclockRunningState RunningState
        {
            get
            {
                return _runningState;
            }
            set
            {
                SetProperty(ref _runningState, value);
            }
        }

        /// <summary>
        /// Changes are forwarded to OnTutorialStatusChanged by the constructor's property handler.
        /// </summary>
        public TutorialState TutorialState
        {
            get
            {
                return _toturialState;
            }
            set
            {
                SetProperty(ref _toturialState, value);
            }
        }

        /// <summary>
        /// Changes switch the model's CPU tracking on or off, except on a memory-only page.
        /// </summary>
        public bool IsUpdateOC
        {
            get { return _isUpdateOC; }
            set { SetProperty(ref _isUpdateOC, value); }
        }

        /// <summary>
        /// Changes are forwarded to OnNonBlockedStatusChanged by the constructor's property
        /// handler.
        /// </summary>
        public bool IsOCActionNoBlocked
        {
            get { return _isOCActionNonBlocked; }
            set { SetProperty(ref _isOCActionNonBlocked, value); }
        }

        /// <summary>
        /// Created on first access and then reused. It runs HideAllSliderInfoToolTip.
        /// </summary>
        public DelegateCommand ClearAllInfoToolTipCommand => _clearAllInfoToolTipCommand ?? (_clearAllInfoToolTipCommand = new DelegateCommand(HideAllSliderInfoToolTip));

        /// <summary>
        /// Bound to the view's loaded event and runs the same routine the constructor starts.
        /// </summary>
        public DelegateCommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new DelegateCommand(ControlLoaded));

        /// <summary>
        /// Loads the page's content from the model the first time it is needed. Later calls only
        /// record the dashboard view, because RunningState is then Normal or FirstUse.
        /// </summary>
        private async void ControlLoaded()
        {
            string trackID = Guid.NewGuid().ToString();
            // This runs before the early return below, so every load of an already initialized
            // page still records the dashboard view.
            if (RunningState == OverclockRunningState.Normal)
            {
                AnalyticsLocator.AnalyticsService.TrackView(trackID, AnalyticsViewAMD.overclocking_dashboard.ToString());
                VSAppCenterLogger.Instance.SendEvent(nameof(AnalyticsActivity.UIActivityEvent), $"TrackID={trackID}, ViewData={AnalyticsViewAMD.overclocking_dashboard.ToString()}");
            }

                // Returns while an earlier call is still awaiting initialization, or once the page
                // has reached Normal or FirstUse.
                if (_isLoading || (RunningState == OverclockRunningState.Normal || RunningState == OverclockRunningState.FirstUse))
            {
                return;
            }

            _isLoading = true;

            // Memory-only pages have no CPU model to initialize, so the page is marked Normal
            // straight away.
            if (this.ocPageStates == -1)
            {
                RunningState = OverclockRunningState.Normal;
            }
            else
            {
                try
                {
                    RunningState = await _amdModel.InitializeAsync();

                    // InitializeFailed shows the sanity panel and waits for its check.
                    // CpuNotSupport shows the error text. Every other state copies the model's
                    // menu items into the bindable properties.
                    switch (RunningState)
                    {
                        case OverclockRunningState.InitializeFailed:
                            {
                                SanityCheckVM.ControlVisibility = Visibility.Visible;
                                await RunSanityCheckAsync();
                                break;
                            }
                        case OverclockRunningState.CpuNotSupport:
                            {
                                this.OCPageError.MenuName = OCAMDHSAClient.Instance.GetErrorPageString("CPU not support.");
                                this.OCPageError.MenuVisibility = true;
                                break;
                            }
                        default:
                            {
                                SanityCheckVM.ControlVisibility = Visibility.Hidden;
                                TitleCollection = _amdModel.GetTitleCollection();
                                OCInfoCollection = _amdModel.GetOCInfoCollection();
                                OCButtonCollection = _amdModel.GetOCButtonCollection();
                                TutorialVisible = _amdModel.TutorialVisible;
                                WarningVisible = _amdModel.WarningVisible;
                                SectionItemsCollection = _amdModel.SectionItemsCollection;
                                CompleteTutorialItem = _amdModel.CompleteTutorialItem;
                                WelcomeTitleCollection = _amdModel.GetWelComeTitle;
                                WelcomeContentCollection = _amdModel.GetWelcomeContent;
                                WelcomeButtonCollection = _amdModel.GetWelcomeButton;
                                NewFeatureCommingItem = _amdModel.NewFeatureCommingItem;
                                NewFeatureDescription = _amdModel.GetNewFeatureDescription;
                                TutorialImage = _amdModel.TutorialImage;
                                TutorialDescCollection = _amdModel.TutorialDescCollection;
                                TutorialStartItem = _amdModel.TutorialStartItem;
                                TutorialSkipItem = _amdModel.TutorialSkipItem;
                                TutorialExpertDescriptionItem = _amdModel.TutorialExpertDescriptionItem;
                                WaringMsgItem = _amdModel.WaringMsgItem;
                                WarningButtonCollection = _amdModel.WarningButtonCollection;
                                NoRemindMeAgainItem = _amdModel.NoRemindMeAgainItem;
                                RestoreVisibile = _amdModel.RestoreVisibile;
                                RestoreMsgItem = _amdModel.RestoreMsgItem;
                                RestoreButtonCollection = _amdModel.RestoreButtonCollection;
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    LogWriter<OverclockingAMDControlViewModel>.log_error(ex, nameof(ControlLoaded));
                }
            }
            // FirstUse records the welcome view instead of the dashboard view; it is checked after
            // initialization because InitializeAsync may return it.
            if (RunningState == OverclockRunningState.FirstUse)
            {
                AnalyticsLocator.AnalyticsService.TrackView(trackID, AnalyticsViewAMD.overclocking_welcome.ToString());
                VSAppCenterLogger.Instance.SendEvent(nameof(AnalyticsActivity.UIActivityEvent), $"TrackID={trackID}, ViewData={AnalyticsViewAMD.overclocking_welcome.ToString()}");
            }
            // When the panel is not shown, the check starts without being awaited, so the log line
            // and the reset of _isLoading happen right away.
            if (SanityCheckVM.ControlVisibility != Visibility.Visible)
            {
                SanityCheckUtilities.RunSanityCheck(SanityCheckVM);
            }
            LogWriter<OverclockingAMDControlViewModel>.log_info($"RunningState = {RunningState}", nameof(ControlLoaded));
            _isLoading = false;
        }

        /// <summary>
        /// Runs the sanity check to completion and then calls CheckAmdSDKFailReason. If
        /// SanityCheckHelper reports a reason other than SUCCESS, the panel is switched to an alert
        /// whose header and device warning come from the first two entries of GetFailReasonDesc.
        /// </summary>
        private async Task RunSanityCheckAsync()
        {
            await SanityCheckUtilities.RunSanityCheck(SanityCheckVM);

            OverclockingAMDModel.CheckAmdSDKFailReason();

            if (SanityCheckHelper.AmdSDKInitFailReason != OverClockingSDKFailReason.SUCCESS)
            {
                string[] failReasonDesc = SanityCheckHelper.GetFailReasonDesc();

                string header = failReasonDesc[0];
                string deviceWarning = failReasonDesc[1];

                SanityCheckVM.HeaderItem = SanityCheckVM.GenerateHeaderItem(HeaderBackgroundTypes.Alert, header);
                // The network driver update option is hidden on the alert.
                SanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Hidden;
                SanityCheckVM.DeviceWarningMessage = deviceWarning;

                // Sent after the header and warning are set on the panel.
                SanityCheckHelper.SetGaEvent(SanityCheckVM);
            }
        }

        #region UI

        /// <summary>
        /// Assigns a new collection instead of editing the old one, so the setter raises
        /// PropertyChanged and bindings pick up the new items.
        /// </summary>
        private void OnCPUInfoUpdate(ObservableCollection<CPUInfoMenuItem> cpuInfoCollection)
        {
            this.OCInfoCollection = cpuInfoCollection;
        }

        #endregion
    }
}
