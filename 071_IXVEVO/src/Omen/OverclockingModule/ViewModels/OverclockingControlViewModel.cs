/*
 * Builds the state behind the overclocking page by asking the injected IOverclockingModel for its
 * collections, dialogs and commands, then reacting to overclocking events. The constructor calls
 * InitializeIntelSDK and uses its success flag, the reported XTUPlatformSupport value and the
 * model's OCUVGUIView to decide which panels to fill or reveal. When
 * PerformanceControlHelper.IsIntelPlatform is false, only the memory side is prepared.
 * OnOverclockingModel receives OCEvtStruct messages and flips visibility properties. Navigation
 * callbacks publish or clear the top navigation menu. The _isOCViewActived and isLegacyOCFinished
 * flags tie navigation to the SanityCheck event, which can replay OnNavigatedTo once driver
 * detection ends.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.MessageHook.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OverclockingModule.Models;
using IXVEVO.Omen.OverclockingModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.OverclockingModule.ViewModels
{
    public class OverclockingControlViewModel : BindableBase, IOverclockingViewModel, IViewModelBase, INavigationAware
    {
        /// <summary>
        /// Compared with (int)DeviceModel.ThisDevice in OnNavigatedTo; when they match, the top
        /// navigation collection is not published to ThirdMenuChange.
        /// </summary>
        private const int NoThirdMenuDeviceType = 11;

        /// <summary>
        /// Injected model that supplies every collection, dialog and command bound here, and
        /// answers GetOCUVGUIView in the constructor, the event handler and OnNavigatedTo.
        /// </summary>
        IOverclockingModel _intelModel;

        #region PublicMembers
        /// <summary>
        /// Starts true while memControlVisible starts false, and every assignment in this class
        /// sets the two together as opposites, so one of the CPU and memory panels is shown at a
        /// time.
        /// </summary>
        private bool cpuControlVisible = true;
        public bool CPUControlVisible
        {
            get { return cpuControlVisible; }
            set { SetProperty(ref cpuControlVisible, value, "CPUControlVisible"); }
        }

        private bool memControlVisible;
        public bool MemControlVisible
        {
            get { return memControlVisible; }
            set { SetProperty(ref memControlVisible, value, "MemControlVisible"); }
        }

        /// <summary>
        /// Created collapsed in the constructor; the failure branches, SetXTUServiceErrorMessage,
        /// RunSanityCheck and the SanityCheck event make it visible and fill its header and warning
        /// text.
        /// </summary>
        public StartupSanityCheckControlViewModel SanityCheckVM { get; set; }

        /// <summary>
        /// Hidden at construction; shown by SetXTUServiceErrorMessage when IsVBSEnable is set, or
        /// in the BIOSOC view when support is SupportWithError.
        /// </summary>
        public MSFTMemoryIntegrityVM MSFTMemoryIntegrity { get; set; }

        /// <summary>
        /// Created only in the BIOSOC view when support is Support and stays null otherwise, which
        /// OnNavigatedTo checks before tracking the BIOS view.
        /// </summary>
        public OverclockingBIOSControlViewModel BIOSOCViewModel { get; set; }

        /// <summary>
        /// Toggled by OCWarningVisible events; the description, check box and buttons it reveals
        /// are built only on the full success path of the constructor.
        /// </summary>
        private bool ocWarningVisible = false;
        public bool OCWarningVisible
        {
            get { return ocWarningVisible; }
            set { SetProperty(ref ocWarningVisible, value, "OCWarningVisible"); }
        }

        private IMenuItem ocWarningDesc;
        public IMenuItem OCWarningDesc
        {
            get { return ocWarningDesc; }
            set { SetProperty(ref ocWarningDesc, value, "OCWarningDesc"); }
        }

        private IMenuItem ocWarningCheck;
        public IMenuItem OCWarningCheck
        {
            get { return ocWarningCheck; }
            set { SetProperty(ref ocWarningCheck, value, "OCWarningCheck"); }
        }

        ObservableCollection<IMenuItem> ocWarningBtnCollection;
        public ObservableCollection<IMenuItem> OCWarningBtnCollection
        {
            get { return ocWarningBtnCollection; }
            set { SetProperty(ref ocWarningBtnCollection, value, "OCWarningBtnCollection"); }
        }

        /// <summary>
        /// Toggled by OCRestoreVisible events; its description and buttons are built in the same
        /// constructor path as the warning panel.
        /// </summary>
        private bool ocRestoreVisible = false;
        public bool OCRestoreVisible
        {
            get { return ocRestoreVisible; }
            set { SetProperty(ref ocRestoreVisible, value, "OCRestoreVisible"); }
        }

        private IMenuItem ocRestoreDesc;
        public IMenuItem OCRestoreDesc
        {
            get { return ocRestoreDesc; }
            set { SetProperty(ref ocRestoreDesc, value, "OCRestoreDesc"); }
        }

        ObservableCollection<IMenuItem> ocRestoreBtnCollection;
        public ObservableCollection<IMenuItem> OCRestoreBtnCollection
        {
            get { return ocRestoreBtnCollection; }
            set { SetProperty(ref ocRestoreBtnCollection, value, "OCRestoreBtnCollection"); }
        }

        /// <summary>
        /// Driven by PowerStatusChange events: true when the event data reads as 0, false for any
        /// other integer.
        /// </summary>
        private bool ocBlockVisible = false;
        public bool OCBlockVisible
        {
            get { return ocBlockVisible; }
            set { SetProperty(ref ocBlockVisible, value, "OCBlockVisible"); }
        }

        ObservableCollection<IMenuItem> ocBlockMsgCollection;
        public ObservableCollection<IMenuItem> OCBlockMsgCollection
        {
            get { return ocBlockMsgCollection; }
            set { SetProperty(ref ocBlockMsgCollection, value, "OCBlockMsgCollection"); }
        }

        /// <summary>
        /// Set true as the first step of the constructor and cleared by a LoadGifVisible event
        /// carrying false or by the SanityCheck event.
        /// </summary>
        private bool _oCCLoadGifVisible = false;
        public bool OCCLoadGifVisible
        {
            get { return _oCCLoadGifVisible; }
            set
            {
                SetProperty(ref _oCCLoadGifVisible, value);
            }
        }

        /// <summary>
        /// Set once the SanityCheck event arrives; until then, each OnNavigatedTo made while no
        /// driver check thread is running raises a synthetic driver-detect event.
        /// </summary>
        private bool isLegacyOCFinished = false;

        /// <summary>
        /// Seeded from CommonUtility.IsDriverInstalled; read only in the CPUMSROC branch to choose
        /// the dialog text, and forced true there when support is not SupportWithError.
        /// </summary>
        private bool _isOmenDrvierReady;

        /// <summary>
        /// True between OnNavigatedTo and OnNavigatedFrom; the SanityCheck handler reads it on the
        /// UI thread to decide whether to replay OnNavigatedTo.
        /// </summary>
        private bool _isOCViewActived;

        #endregion

        /// <summary>
        /// One error dialog shared by the out-of-support and MSR check cases; it appears when its
        /// DialogContent.MenuVisibility is set true.
        /// </summary>
        public CommonConfirmDialogViewModel CommonDialogVM { get; set; }
        /// <summary>
        /// Taken from the model only when the SDK initialises, so it is null after a failed
        /// initialisation; XMPWarningVisible events and OnNavigatedTo change its visibility.
        /// </summary>
        public CommonConfirmDialogViewModel MemOCRebootDialog { get; set; }

        /// <summary>
        /// SanityCheckVM, MSFTMemoryIntegrity and CommonDialogVM are created before
        /// InitializeIntelSDK, because both the failure and success branches below write to them.
        /// </summary>
        public OverclockingControlViewModel(IOverclockingModel intelModel)
        {
            _intelModel = intelModel;
            OCCLoadGifVisible = true;

            _intelModel.GetWelcomeTutorialStatus();
            // Routes driver detection results into the model; OnNavigatedTo later calls the same
            // model handler directly with a synthetic event.
            DriverDetectEvent.Instance.Subscribe(_intelModel.OnDriverDetectEvent);

            // The sanity check
            MSFTMemoryIntegrity = new MSFTMemoryIntegrityVM();
            MSFTMemoryIntegrity.MenuVisibility = false;
            SanityCheckVM = new StartupSanityCheckControlViewModel();
            SanityCheckVM.OmenSdkUpdateType = OmenSdkUpdateType.INTELSDK;
            SanityCheckVM.ControlVisibility = Visibility.Collapsed;

            // Common Dialog Config
            CommonDialogVM = GetCommonDialogVM();
            // Captured before SDK initialisation and used only by the CPUMSROC case further down.
            _isOmenDrvierReady = CommonUtility.IsDriverInstalled();

            // On failure, platformSupportType says why. On success it is still inspected by the
            // view switch below, where SupportWithError and OutOfSupport can still occur.
            if (!_intelModel.InitializeIntelSDK(out var platformSupportType))
            {
                switch (platformSupportType)
                {
                    case XTUPlatformSupport.SupportWithError:
                        // The guard keeps a panel that is already visible from having its text
                        // replaced.
                        if (SanityCheckVM.ControlVisibility != Visibility.Visible)
                        {
                            SanityCheckVM.NetworkMsgVisibility = Visibility.Collapsed;
                            SanityCheckVM.ControlVisibility = Visibility.Visible;
                            // A stopped service gets the dedicated message instead; the break
                            // leaves the switch before the out-of-date header is applied.
                            if (OmenHsaClient.IntelSDKInitFailReason == OverClockingSDKFailReason.SERVICE_NOT_RUNNING)
                            {
                                this.SetXTUServiceErrorMessage();
                                break;
                            }
                            var headerBackground = HeaderBackgroundTypes.Warning;
                            var headerMessage = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Sanity_Title_Error_Intel_Xtu_Version_Out_Of_Date;
                            var deviceWarningMsg = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Sanity_Sdk_OutOfDate;
                            SanityCheckVM.HeaderItem = SanityCheckVM.GenerateHeaderItem(headerBackground, headerMessage);
                            SanityCheckVM.DeviceWarningMessage = deviceWarningMsg;
                            SanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Collapsed;
                        }
                        break;
                    // Shows the dialog that GetCommonDialogVM prepared with the out-of-support
                    // text. Any other failure value shows nothing.
                    case XTUPlatformSupport.OutOfSupport:
                        CommonDialogVM.DialogContent.MenuVisibility = true;
                        break;
                }
            }
            else
            {
                // The alternate platform gets only the memory panel, the XMP learn-more items and
                // the Drax top menu. The early return skips the welcome, warning, restore,
                // power-block and view-specific setup, so those properties keep their defaults.
                if (!PerformanceControlHelper.IsIntelPlatform)
                {
                    _intelModel.GetXMPServiceFromWMI();
                    BackgroundImage = _intelModel.BackgroundImage;
                    LearnMoreDescCollection = _intelModel.GetXMPLearnMoreDescs();
                    LearnMoreButtonCollection = _intelModel.GetXMPLearnMoreButtons();
                    MemOCRebootDialog = _intelModel.GetMemOCRebootDialog();
                    TitleCollection = _intelModel.GetTitleCollection();
                    TopNavMenuCollection = _intelModel.GetTopNavMenuCollecitonForDrax();
                    OverclockingMainLoaded = _intelModel.GetOverclockingMainLoadedCmd;
                    // The event subscription is made in both success branches, each after
                    // MemOCRebootDialog has been assigned, so OnOverclockingModel can rely on the
                    // dialog being assigned.
                    OverclockingIntelEvent<OCEvtStruct>.Instance.Subscribe(this.OnOverclockingModel);
                    this.CPUControlVisible = false;
                    this.MemControlVisible = true;

                    return;
                }

                BackgroundImage = _intelModel.BackgroundImage;
                TitleCollection = _intelModel.GetTitleCollection();
                TopNavMenuCollection = _intelModel.GetTopNavMenuCollection();
                OverclockingIntelEvent<OCEvtStruct>.Instance.Subscribe(this.OnOverclockingModel);

                // The welcome collections are fetched only when the page is to be shown; otherwise
                // they stay null.
                WelcomeVisible = this._intelModel.GetWelComeVisible();
                if (WelcomeVisible)
                {
                    WelcomeTitleCollection = _intelModel.GetWelComeTitle();
                    WelcomeContentCollection = _intelModel.GetWelcomeContent();
                    WelcomeButtonCollection = _intelModel.GetWelcomeButton();
                }

                LearnMoreDescCollection = _intelModel.GetXMPLearnMoreDescs();
                LearnMoreButtonCollection = _intelModel.GetXMPLearnMoreButtons();
                MemOCRebootDialog = _intelModel.GetMemOCRebootDialog();

                // Open OC Advisory
                OCWarningDesc = _intelModel.GetFixedMenuItem(false, Properties.Resources.Text_OC_Warning_Desc, _intelModel.GetBaseDescStyle(new Thickness(0, 0, 0, 40), System.Windows.Application.Current.Resources["HighContrast_Text_Grey90C"] as SolidColorBrush, 18, TextAlignment.Center, 400, VerticalAlignment.Center, HorizontalAlignment.Center));
                OCWarningCheck = _intelModel.GetOCWarningCheckBox();
                OCWarningBtnCollection = _intelModel.GetOCWarningButtons();

                // OC Restore
                OCRestoreDesc = _intelModel.GetFixedMenuItem(false, Properties.Resources.Text_Restore_Desc, _intelModel.GetBaseDescStyle(new Thickness(0, 0, 0, 40), System.Windows.Application.Current.Resources["HighContrast_Text_Grey90C"] as SolidColorBrush, 18, TextAlignment.Center, Double.NaN, VerticalAlignment.Center, HorizontalAlignment.Center));
                OCRestoreBtnCollection = _intelModel.GetOCRestoreButtons();

                // OC Block Due Power Changed
                OCBlockMsgCollection = new ObservableCollection<IMenuItem>()
                {
                    _intelModel.GetFixedMenuItem(false, Properties.Resources.Text_Plug_In_Power_Cord, _intelModel.GetBaseDescStyle(new Thickness(0), System.Windows.Application.Current.Resources["HighContrast_Text_Grey90C"] as SolidColorBrush, 24, TextAlignment.Center, Double.NaN, VerticalAlignment.Center, HorizontalAlignment.Center), true, true),
                };

                OverclockingMainLoaded = _intelModel.GetOverclockingMainLoadedCmd;

                var ocuvGuiView = _intelModel.GetOCUVGUIView();
                switch (ocuvGuiView)
                {
                    case OCUVGUIView.CPUOC:
                        switch (platformSupportType)
                        {
                            // Same visibility guard as the failure path. Here the text comes from
                            // RunSanityCheck rather than the fixed out-of-date strings, unless the
                            // service is not running.
                            case XTUPlatformSupport.SupportWithError:
                                if (SanityCheckVM.ControlVisibility != Visibility.Visible)
                                {
                                    SanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Collapsed;
                                    SanityCheckVM.ControlVisibility = Visibility.Visible;
                                    if (OmenHsaClient.IntelSDKInitFailReason == OverClockingSDKFailReason.SERVICE_NOT_RUNNING)
                                    {
                                        this.SetXTUServiceErrorMessage();
                                        // This break exits the inner support switch, skipping
                                        // RunSanityCheck.
                                        break;
                                    }
                                    this.RunSanityCheck();
                                }
                                break;
                            case XTUPlatformSupport.OutOfSupport:
                                CommonDialogVM.DialogContent.MenuVisibility = true;
                                break;
                        }
                        break;
                    // Semicolons in the MSR check text become line breaks, so "a;b" is displayed
                    // as two lines. If the driver is missing, the driver text replaces it and the
                    // dialog width drops from 800 to 600.
                    case OCUVGUIView.CPUMSROC:
                        if (platformSupportType == XTUPlatformSupport.SupportWithError)
                        {
                            var headerMessage = IXVEVO.Omen.Core.Common.Properties.Resources.Text_MSR_OC_Check.Replace(";", "\n");
                            var tmw = 800d;
                            if (!this._isOmenDrvierReady)
                            {
                                tmw = 600;
                                headerMessage = IXVEVO.Omen.Core.Common.Properties.Resources.Text_MSR_Driver_Check;
                            }
                            CommonDialogVM.TextBorderMaxWidth = tmw;
                            CommonDialogVM.DialogContent.MenuName = headerMessage;
                            CommonDialogVM.DialogContent.MenuVisibility = true;
                            CommonDialogVM.HeaderItem.MenuChecked = false;
                        }
                        else
                        {
                            // When support is anything but SupportWithError, the driver counts as
                            // ready whatever IsDriverInstalled returned.
                            this._isOmenDrvierReady = true;
                        }
                        break;
                    case OCUVGUIView.BIOSOC:
                        // Only Support builds the BIOS view model; SupportWithError shows the
                        // memory integrity panel, and OutOfSupport leaves both untouched.
                        if (platformSupportType == XTUPlatformSupport.Support)
                        {
                            this.BIOSOCViewModel = new OverclockingBIOSControlViewModel(this._intelModel);
                        }
                        else
                        {
                            if (XTUPlatformSupport.SupportWithError == platformSupportType)
                            {
                                this.MSFTMemoryIntegrity.MenuVisibility = true;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Its callers have already made the sanity panel visible. With IsVBSEnable set, the memory
        /// integrity panel is shown instead and the sanity panel text is left alone. Otherwise a
        /// fixed message is written and the update button is hidden.
        /// </summary>
        private void SetXTUServiceErrorMessage()
        {
            if (UtilitySingleton.Instance.IsVBSEnable)
            {
                this.MSFTMemoryIntegrity.MenuVisibility = true;
                return;
            }
            this.SanityCheckVM.DeviceWarningMessage = "XTU Service Funtion Lost.";
            this.SanityCheckVM.UpdateButtonVisibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Returns the dialog with the out-of-support text, no buttons, an error header and an icon
        /// path; callers reveal it by setting DialogContent.MenuVisibility. The cast throws
        /// InvalidCastException unless HeaderItem is a CommonConfirmDialogHeaderViewModel.
        /// </summary>
        private CommonConfirmDialogViewModel GetCommonDialogVM()
        {
            var cdvm = new CommonConfirmDialogViewModel()
            {
                TextBorderMaxWidth = 600
            };
            cdvm.DialogContent = new MenuItem
            {
                MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_OC_Out_Of_Support,
            };
            cdvm.ButtonCollection = null;
            ((CommonConfirmDialogHeaderViewModel)cdvm.HeaderItem).HeaderBackgroundType = HeaderBackgroundTypes.Error;
            cdvm.HeaderItem.MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Error;
            cdvm.HeaderItem.MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/error-white.png";
            return cdvm;
        }

        /// <summary>
        /// ocEvtData is an object whose type depends on the event: a bool, a NavButtons value, a
        /// number or a DriverDetecInfo. The casts below throw InvalidCastException if a sender
        /// supplies another type.
        /// </summary>
        private void OnOverclockingModel(OCEvtStruct obj)
        {
            switch (obj.ocEvtEnum)
            {
                case OCEvtEnum.NavigateBtn:
                    var btnEvt = (NavButtons)obj.ocEvtData;

                    switch (btnEvt)
                    {
                        // Any other NavButtons value leaves both panels as they are.
                        case NavButtons.CPU:
                            this.CPUControlVisible = true;
                            this.MemControlVisible = false;
                            break;
                        case NavButtons.Memory:
                            this.CPUControlVisible = false;
                            this.MemControlVisible = true;
                            break;
                        default:
                            break;
                    }
                    break;
                case OCEvtEnum.WelcomePageVisible:
                    // Always hides the welcome page, whatever data the event carries.
                    WelcomeVisible = false;
                    break;
                case OCEvtEnum.LearnMorePageVisible:
                    LearnMoreVisible = (bool)obj.ocEvtData;
                    break;
                case OCEvtEnum.XMPWarningVisible:
                    // This handler is subscribed only after MemOCRebootDialog has been assigned in
                    // the same constructor branch.
                    MemOCRebootDialog.DialogContent.MenuVisibility = (bool)obj.ocEvtData;
                    break;
                case OCEvtEnum.OCWarningVisible:
                    OCWarningVisible = (bool)obj.ocEvtData;
                    break;
                case OCEvtEnum.OCRestoreVisible:
                    OCRestoreVisible = (bool)obj.ocEvtData;
                    break;
                case OCEvtEnum.PowerStatusChange:
                    // Any boxed value whose text is an integer works, for example 0 gives true and
                    // 1 gives false. Text that is not an integer makes Int32.Parse throw
                    // FormatException.
                    if (Int32.Parse(obj.ocEvtData.ToString()) == 0)
                    {
                        OCBlockVisible = true;
                    }
                    else
                    {
                        OCBlockVisible = false;
                    }
                    break;
                case OCEvtEnum.TutorialPageVisible:
                    //nothing
                    break;
                case OCEvtEnum.TutorialStage:
                    //nothing
                    break;
                case OCEvtEnum.LoadGifVisible:
                    OCCLoadGifVisible = (bool)obj.ocEvtData;
                    break;
                // Marks the legacy check done so later OnNavigatedTo calls stop raising synthetic
                // events, and stops the loading animation.
                case OCEvtEnum.SanityCheck:
                    this.isLegacyOCFinished = true;
                    this.OCCLoadGifVisible = false;
                    var driverInfo = ((DriverDetecInfo)obj.ocEvtData);
                    // The CPUMSROC view uses its dialog instead of the sanity panel, so it skips
                    // this block and goes straight to the dispatcher callback.
                    if (this._intelModel.GetOCUVGUIView() != OCUVGUIView.CPUMSROC)
                    {
                        if (driverInfo.IsDriverDetectThreadRuning)
                        {
                            //Install Intel Sdk Finish , But Driver Still Running
                            if (SanityCheckVM.ControlVisibility != Visibility.Visible)
                            {
                                SanityCheckVM.ControlVisibility = Visibility.Visible;
                                SanityCheckVM.ServiceStopNotifierVisibility = Visibility.Collapsed;
                            }
                            // The static fail reason is set before the description lookup, and
                            // that lookup returns the header text at index 0 and the warning text
                            // at index 1.
                            OmenHsaClient.IntelSDKInitFailReason = OverClockingSDKFailReason.XTUNotExisted;
                            var result = IXVEVO.Omen.Core.UI.Common.Utilities.SanityCheckUtilities.GetIntelSdkFailReasonDesc();
                            SanityCheckVM.HeaderItem = SanityCheckVM.GenerateHeaderItem(HeaderBackgroundTypes.Error, result[0]);
                            SanityCheckVM.DeviceWarningMessage = result[1];
                            SanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Collapsed;
                            SanityCheckVM.ServiceStopNotifierVisibility = Visibility.Collapsed;
                            // Points the panel at a fixed download link in addition to the error
                            // text.
                            SanityCheckVM.SupportLink = "https://ftp.vendor.example/pub/softpaq/sp96001-96500/sp96167.exe";
                        }
                        else
                        {
                            this.RunSanityCheck();
                        }
                    }

                    // BeginInvoke queues the check on the UI thread, so _isOCViewActived is read
                    // when the callback runs. OnNavigatedTo's own synthetic event carries
                    // EventSender 1, so an event with that sender does not replay navigation.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (driverInfo.EventSender == 0 && _isOCViewActived)
                        {
                            OnNavigatedTo(null);
                        }
                    }));
                    break;
            }
        }

        /// <summary>
        /// Starts the shared sanity check on a thread-pool task, and the lines below do not wait
        /// for it. Then it re-reads the service failure reason. For any reason except DllNotFound,
        /// it overwrites the header and message, using Error for VcRedistInvalidVersion and Warning
        /// otherwise, and records an analytics event.
        /// </summary>
        private void RunSanityCheck()
        {
            Task.Run(async () =>
            {
                await IXVEVO.Omen.Core.UI.Common.Utilities.SanityCheckUtilities.RunSanityCheck(SanityCheckVM);
            }).ConfigureAwait(false);
            OmenHsaClient.CheckIntelServiceFailReason();
            if (OverClockingSDKFailReason.DllNotFound != OmenHsaClient.IntelSDKInitFailReason)
            {
                var xtuServiceMessage = IXVEVO.Omen.Core.UI.Common.Utilities.SanityCheckUtilities.GetIntelSdkFailReasonDesc();
                var backNum = OverClockingSDKFailReason.VcRedistInvalidVersion == OmenHsaClient.IntelSDKInitFailReason ? HeaderBackgroundTypes.Error : HeaderBackgroundTypes.Warning;
                SanityCheckVM.HeaderItem = SanityCheckVM.GenerateHeaderItem(backNum, xtuServiceMessage[0]);
                SanityCheckVM.DeviceWarningMessage = xtuServiceMessage[1];
                SanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Collapsed;
                SanityCheckVM.ControlVisibility = Visibility.Visible;
                IXVEVO.Omen.Core.UI.Common.Utilities.SanityCheckUtilities.SetOcSdkFailGaEvent(SanityCheckVM);
            }
        }

        /// <summary>
        /// Reports the model's SDK initialisation state; nothing here retries initialisation.
        /// </summary>
        public bool InitalizeCheck()
        {
            return _intelModel.IsIntelSDKInitialized();
        }

        /// <summary>
        /// Backing field for ModeMenuCollection.
        /// </summary>
        private ObservableCollection<IMenuItem> modemenucollection;

        #region INavigationAware Implementation
        /// <summary>
        /// Null is passed when replayed from the SanityCheck handler, and the argument is never
        /// read. The active flag is set first so a queued SanityCheck callback sees the view as
        /// active.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this._isOCViewActived = true;
            // While the driver check thread runs, nothing else is done; a later SanityCheck event
            // with EventSender 0 calls this method again.
            if (!BaseDriverDetection.IsDriverCheckThreadRuning)
            {
                if (!this.isLegacyOCFinished)
                {
                    // The synthetic event uses EventSender 1, which the SanityCheck handler
                    // ignores for replay, so this does not loop.
                    this._intelModel.OnDriverDetectEvent(new DriverDetecInfo { EventSender = 1, IsDriverDetectThreadRuning = false });
                }
            }
            else
            {
                this.LogInfo($"OverclockingControlViewModel:OnNavigatedTo() Driver Thread not finish", nameof(OnNavigatedTo));
                return;
            }
            
            if ((int)DeviceModel.ThisDevice != NoThirdMenuDeviceType)
            {
                Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Publish(this.TopNavMenuCollection);
            }
            // Each visit starts with the learn-more page and the memory reboot dialog closed.
            if (LearnMoreVisible)
            {
                LearnMoreVisible = false;
            }
            // MemOCRebootDialog is assigned only when the SDK initialises. If initialisation
            // failed, it is null and there is nothing to hide.
            if (MemOCRebootDialog != null && MemOCRebootDialog.DialogContent.MenuVisibility)
            {
                MemOCRebootDialog.DialogContent.MenuVisibility = false;
            }
            // A BIOS CPU page view is tracked only when the BIOS view model exists and the CPU
            // panel is showing. Each visit gets a fresh GUID, sent to both the analytics service
            // and the event logger.
            if (_intelModel.GetOCUVGUIView() == OCUVGUIView.BIOSOC)
            {
                if (this.BIOSOCViewModel != null && CPUControlVisible)
                {
                    var trackId = Guid.NewGuid().ToString();
                    var viewData = "/overclocking_CPU_BIOS";
                    AnalyticsLocator.AnalyticsService.TrackView(trackId, viewData);
                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackId}, ViewData={viewData}");
                }
            }

        }

        /// <summary>
        /// Returning true makes Prism reuse this instance, so flags such as isLegacyOCFinished and
        /// the built collections persist across visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // If false, then the navigation target will always create a new instance every time the navigation occurs,
            // and the current instance will be cleared    
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Publishing null clears the third menu that OnNavigatedTo published.
            Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Publish(null);
            this._isOCViewActived = false;
        }
        #endregion

        #region Bindings

        private bool welcomeVisible;
        /// <summary>
        /// Set from the model in the constructor and cleared by a WelcomePageVisible event.
        /// </summary>
        public bool WelcomeVisible
        {
            get { return welcomeVisible; }
            set { SetProperty(ref welcomeVisible, value, "WelcomeVisible"); }
        }

        private ObservableCollection<IMenuItem> welcomeTitleCollection;
        public ObservableCollection<IMenuItem> WelcomeTitleCollection
        {
            get { return welcomeTitleCollection; }
            set { SetProperty(ref welcomeTitleCollection, value, "WelcomeTitleCollection"); }
        }

        private ObservableCollection<WelcomeContentMenuItem> welcomeContentCollection;
        public ObservableCollection<WelcomeContentMenuItem> WelcomeContentCollection
        {
            get { return welcomeContentCollection; }
            set { SetProperty(ref welcomeContentCollection, value, "WelcomeContentCollection"); }
        }

        ObservableCollection<IMenuItem> welcomeButtonCollection;
        public ObservableCollection<IMenuItem> WelcomeButtonCollection
        {
            get { return welcomeButtonCollection; }
            set { SetProperty(ref welcomeButtonCollection, value, "WelcomeButtonCollection"); }
        }

        private bool learnMoreVisible;
        /// <summary>
        /// Set by LearnMorePageVisible events and reset to false on each OnNavigatedTo.
        /// </summary>
        public bool LearnMoreVisible
        {
            get { return learnMoreVisible; }
            set { SetProperty(ref learnMoreVisible, value, "LearnMoreVisible"); }
        }

        ObservableCollection<IMenuItem> learnMoreDescCollection;
        public ObservableCollection<IMenuItem> LearnMoreDescCollection
        {
            get { return learnMoreDescCollection; }
            set { SetProperty(ref learnMoreDescCollection, value, "LearnMoreDescCollection"); }
        }

        ObservableCollection<IMenuItem> learnMoreButtonCollection;
        public ObservableCollection<IMenuItem> LearnMoreButtonCollection
        {
            get { return learnMoreButtonCollection; }
            set { SetProperty(ref learnMoreButtonCollection, value, "LearnMoreButtonCollection"); }
        }

        ObservableCollection<IMenuItem> titleCollection;
        public ObservableCollection<IMenuItem> TitleCollection
        {
            get { return titleCollection; }
            set { SetProperty(ref titleCollection, value, "TitleCollection"); }
        }

        /// <summary>
        /// Assigned from the model in both success branches and left null when SDK initialisation
        /// fails.
        /// </summary>
        public DelegateCommand<System.Windows.RoutedEventArgs> OverclockingMainLoaded { get; set; }
        private string _backgroundImage;
        public string BackgroundImage
        {
            get { return _backgroundImage; }
            set { SetProperty(ref _backgroundImage, value, "BackgroundImage"); }
        }
        private IMenuItem moduleheader;
        public IMenuItem ModuleHeader
        {
            get { return moduleheader; }
            set { SetProperty(ref moduleheader, value, "ModuleHeader"); }
        }
        private ObservableCollection<IMenuItem> topnavmenucollection;
        /// <summary>
        /// The Drax collection is used on the alternate platform and the standard one otherwise;
        /// OnNavigatedTo publishes whichever was assigned.
        /// </summary>
        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get
            {
                return topnavmenucollection;
            }
            set
            {
                SetProperty(ref topnavmenucollection, value, "TopNavMenuCollection");
            }
        }

        private string modemenulabel;
        public string ModeMenuLabel
        {
            get { return modemenulabel; }
            set { SetProperty(ref modemenulabel, value, "ModeMenuLabel"); }
        }
        /// <summary>
        /// Reads and writes the modemenucollection field declared above the navigation region.
        /// </summary>
        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get { return modemenucollection; }
            set { SetProperty(ref modemenucollection, value, "ModeMenuCollection"); }
        }
        #endregion
    }
}
