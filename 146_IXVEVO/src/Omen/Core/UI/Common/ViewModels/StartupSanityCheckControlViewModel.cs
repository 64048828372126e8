/*
 * Drives a startup check panel that picks the info, warning or error state to show about the SDK,
 * its services and its device, and can download and install the SDK package. Setting
 * ControlVisibility runs the checks in a fixed order and fills the header, messages and support
 * link. Clicking a link through HereCommand either opens it or, for an installer link, starts
 * ProcessOmenSdkInstallationAsync on a pool thread. That flow loads a download config, falling
 * back to an embedded JSON, then downloads the package with DownloadByBits and then
 * DownloadByHttpClient, checks its SHA-256, writes flag files, runs the installer and compares
 * versions before asking for a reboot. The setting field, _isProcessing and _cursor are shared
 * across these steps, and TrackGaData stores the category and label that later click events send.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Updater;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Logger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
using System.Windows;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using static IXVEVO.Omen.Core.Common.Extensions.LoggingExtensions;
using DeviceStatus = IXVEVO.Omen.Core.Common.Enums.DeviceStatus;
using ServiceStatus = IXVEVO.Omen.Core.Common.Enums.ServiceStatus;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class StartupSanityCheckControlViewModel : BindableBase
    {
        public delegate bool StartupSanityCheckEvent();

        #region OMEN SDK Download config

        /// <summary>
        /// Manifest resource name of the JSON that GetDefaultConfig reads when the download config
        /// cannot be fetched.
        /// </summary>
        public const string OMEN_SDK_SOFTPAQ_JSON =
            "IXVEVO.Omen.Core.Model.DataStructure.JSON.OmenSdkSoftpaqConfigSrc.json";

        /// <summary>
        /// Icon per header type. GenerateHeaderItem and the four fixed header items look their icon
        /// up here, so only Info, Warning and Error can be used; any other type throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<HeaderBackgroundTypes, string> _headerBackgroundIcon =
            new Dictionary<HeaderBackgroundTypes, string>
            {
                [HeaderBackgroundTypes.Info] = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_info_blue.png",
                [HeaderBackgroundTypes.Warning] = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_warning_black.png",
                [HeaderBackgroundTypes.Error] = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_error.png"
            };

        /// <summary>
        /// Static, so every instance of this view model reads the same value, but the change
        /// notification from ManualUpdateVisibility fires only on the instance that set it.
        /// </summary>
        private static Visibility _manualUpdateVisibility = Visibility.Collapsed;
        private Visibility _supportLinkVisibility = Visibility.Collapsed;
        /// <summary>
        /// The fixed header items are reused instances that code swaps into HeaderItem. A write
        /// through Header changes MenuName on whichever one is current, and that change stays for
        /// every later use of it.
        /// </summary>
        private readonly StartupSanityCheckHeader _infoHeaderItem = new StartupSanityCheckHeader
        {
            HeaderBackgroundType = HeaderBackgroundTypes.Info,
            MenuName = Resources.Text_INFO,
            MenuData = _headerBackgroundIcon[HeaderBackgroundTypes.Info]
        };

        /// <summary>
        /// Same content as _infoHeaderItem but a separate instance, exposed as RestartHeaderItem.
        /// </summary>
        private readonly StartupSanityCheckHeader _restartHeaderItem = new StartupSanityCheckHeader
        {
            HeaderBackgroundType = HeaderBackgroundTypes.Info,
            MenuName = Resources.Text_INFO,
            MenuData = _headerBackgroundIcon[HeaderBackgroundTypes.Info]
        };

        private readonly StartupSanityCheckHeader _warningHeaderItem = new StartupSanityCheckHeader
        {
            HeaderBackgroundType = HeaderBackgroundTypes.Warning,
            MenuName = Resources.Text_Warning_Capital,
            MenuData = _headerBackgroundIcon[HeaderBackgroundTypes.Warning]
        };

        private readonly StartupSanityCheckHeader _errorHeaderItem = new StartupSanityCheckHeader
        {
            HeaderBackgroundType = HeaderBackgroundTypes.Error,
            MenuName = Resources.Error,
            MenuData = _headerBackgroundIcon[HeaderBackgroundTypes.Error]
        };
        public StartupSanityCheckHeader InfoHeaderItem => _infoHeaderItem;
        public StartupSanityCheckHeader RestartHeaderItem => _restartHeaderItem;
        public StartupSanityCheckHeader WarningHeaderItem => _warningHeaderItem;
        public StartupSanityCheckHeader ErrorHeaderItem => _errorHeaderItem;

        private string _supportLink;

        /// <summary>
        /// Setting the link also sets SupportLinkVisibility: null or empty collapses it and
        /// anything else shows it. This overrides any visibility assigned just before.
        /// </summary>
        public string SupportLink
        {
            get => _supportLink;
            set
            {
                _ = SetProperty(ref _supportLink, value);
                SupportLinkVisibility = string.IsNullOrEmpty(SupportLink) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private string _supportLinkText = Resources.Text_Here;

        private Visibility _deviceMissingVisibility = Visibility.Collapsed;

        /// <summary>
        /// Not initialized, so it starts at default(Visibility), which is Visible. _updateButton
        /// and _restartLaterVisibility start the same way.
        /// </summary>
        private Visibility _networkDriverUpdate;

        private Visibility _updateButton;

        #region Restart Down Visibility

        private Visibility _restartVisibility = Visibility.Collapsed;
        private string _restartString = Resources.Text_PleaseRestartPC;

        #endregion

        #region Network Msg Visibility

        private Visibility _networkMsgVisibility = Visibility.Collapsed;

        #endregion

        #region Error Msg Visibility

        private Visibility _errorMsgVisibility = Visibility.Collapsed;
        #endregion



        public Visibility SupportLinkVisibility
        {
            get => _supportLinkVisibility;
            set => SetProperty(ref _supportLinkVisibility, value);
        }

        private Visibility _contactSupportVisibility = Visibility.Collapsed;

        public Visibility ContactSupportVisibility
        {
            get => _contactSupportVisibility;
            set => SetProperty(ref _contactSupportVisibility, value);
        }

        private Visibility _controlVisibility = Visibility.Collapsed;

        /// <summary>
        /// Each assignment reruns the checks below, including the Collapsed assignment in the
        /// constructor, because the result of SetProperty is not consulted. Only the first matching
        /// branch writes UI state. When no service is reported as failing, only the visibility
        /// itself changes.
        /// </summary>
        public Visibility ControlVisibility
        {
            get => _controlVisibility;
            set
            {
                SetProperty(ref _controlVisibility, value);
                // Checked first, so a pending reboot after a successful install hides every SDK or
                // service warning. RestartLaterVisibility is collapsed because the reboot-later
                // choice was already made.
                if (RebootLater)
                {
                    HeaderItem = InfoHeaderItem;
                    RestartVisibility = Visibility.Visible;
                    RestartLaterVisibility = Visibility.Collapsed;
                    RestartString = Resources.Text_PleaseRebootPC;
                    TrackGaData(StartupSanityCheckGA.ScreenView.UpdateIsPendingReboot, StartupSanityCheckGA.Category.Info, StartupSanityCheckGA.Label.NA);
                }
                else if (!SanityCheckUtilities.IsOmenSdkInstalled())
                {
                    // SDK missing. OmenSdkUpdateType ALL makes CreateOmenSdkUpdateFlag write
                    // ALL_Setup.flg before the install, and this is the only branch that shows the
                    // network driver update area.
                    HeaderItem = GenerateHeaderItem(HeaderBackgroundTypes.Warning,
                        Resources.Text_Warning_Capital);
                    DeviceWarningMessage = Resources.Text_RequiredServicesCannotBeFound + "\r\n" +
                                           Resources.Text_Driver_SDK_Not_Installed_Update;
                    ContactSupportVisibility = Visibility.Visible;
                    OmenSdkUpdateType = OmenSdkUpdateType.ALL;
                    NetworkDriverUpdateVisibility = Visibility.Visible;
                    ServiceStopNotifierVisibility = Visibility.Collapsed;
                }
                else if (!SanityCheckUtilities.IsOmenSdkSupportVersion())
                {
                    // SDK installed but not a supported version. This sets the same update type
                    // without the network driver area, and records GA data so a later Update click
                    // reports this category and label.
                    HeaderItem = GenerateHeaderItem(HeaderBackgroundTypes.Warning,
                        Resources.Text_Sanity_Title_Error_Omen_Sdk_Out_Of_Date);
                    DeviceWarningMessage = Resources.Text_Sanity_Sdk_OutOfDate;
                    OmenSdkUpdateType = OmenSdkUpdateType.ALL;
                    ContactSupportVisibility = Visibility.Visible;
                    NetworkDriverUpdateVisibility = Visibility.Collapsed;
                    ServiceStopNotifierVisibility = Visibility.Collapsed;
                    TrackGaData(StartupSanityCheckGA.ScreenView.OMENSDKOutOfDate, StartupSanityCheckGA.Category.OMENSDK, StartupSanityCheckGA.Label.OMENSDKOutOfDate);
                }
                else
                {
                    // Maps each failing service to its status. A NotExisting entry takes priority
                    // over Stoped when both appear.
                    var nonWorkingHpServices = OmenServicesHelper.GetHpNonWorkingServices();
                    if (nonWorkingHpServices.Count > 0)
                    {
                        HeaderItem = WarningHeaderItem;
                        ServiceStopNotifierVisibility = Visibility.Visible;
                        if (nonWorkingHpServices.ContainsValue(ServiceStatus.NotExisting))
                        {
                            // A missing service with no device found is reported as a device
                            // problem. The support link here contains no exe, so OnHyperlinkClick
                            // opens it with the shell.
                            if (OmenDevicesHelper.GetHpDeviceStatus() == DeviceStatus.NotFound)
                            {
                                WarningMessage = Resources.Text_DeviceMissing;
                                WarningMessagePart2 = Resources.Text_DeviceMissingPart2;
                                DeviceMissingVisibility = Visibility.Visible;
                                SupportLinkText = Resources.Text_Website;
                                SupportLink = "https://support.vendor.example/";
                                TrackGaData(StartupSanityCheckGA.ScreenView.FusionDeviceNotFound, StartupSanityCheckGA.Category.FusionServiceModule, StartupSanityCheckGA.Label.FusionDeviceNotFound);
                            }
                            else
                            {
                                // Service absent while the device is present. This link contains
                                // exe, so clicking it starts the download-and-install flow instead
                                // of opening a browser.
                                HeaderItem = WarningHeaderItem;
                                DeviceWarningMessage = Resources.Text_ServiceNotExist;
                                ContactSupportVisibility = Visibility.Visible;
                                NetworkDriverUpdateVisibility = Visibility.Collapsed;
                                ServiceStopNotifierVisibility = Visibility.Collapsed;
                                SupportLink = "https://ftp.vendor.example/pub/softpaq/sp96001-96500/sp96167.exe";
                                TrackGaData(StartupSanityCheckGA.ScreenView.FusionServiceNotFound, StartupSanityCheckGA.Category.FusionServiceModule, StartupSanityCheckGA.Label.FusionServiceNotFound);
                            }
                        }
                        else if (nonWorkingHpServices.ContainsValue(ServiceStatus.Stoped))
                        {
                            // Stopped services are listed in TheStoppedServices. The link embeds
                            // the services console path so that OnHyperlinkClick can open that
                            // console.
                            WarningMessage = Resources.Text_ServiceStop;
                            TheStoppedServices = OmenServicesHelper.GetStoppedServices(nonWorkingHpServices);
                            #pragma warning disable S1075
                            SupportLink = "ftp://ftp.vendor.example/pub/softpaq/sp96001-96500/C:\\Windows\\System32\\services.msc";
                            #pragma warning restore S1075
                            TrackGaData(StartupSanityCheckGA.ScreenView.FusionServiceStopped, StartupSanityCheckGA.Category.FusionServiceModule, StartupSanityCheckGA.Label.FusionServiceStopped);
                        }
                    }
                }
            }
        }

        private Visibility _serviceStopNotifierVisibility = Visibility.Collapsed;

        public Visibility ServiceStopNotifierVisibility
        {
            get => _serviceStopNotifierVisibility;
            set => SetProperty(ref _serviceStopNotifierVisibility, value);
        }

        private string _theStoppedServices = string.Empty;

        /// <summary>
        /// Filled from GetStoppedServices only in the stopped-service branch; otherwise it stays
        /// empty.
        /// </summary>
        public string TheStoppedServices
        {
            get => _theStoppedServices;
            set => SetProperty(ref _theStoppedServices, value);
        }

        private string _theWarningMessage = string.Empty;

        public string WarningMessage
        {
            get => _theWarningMessage;
            set => SetProperty(ref _theWarningMessage, value);
        }

        private string _theWarningMessagePart2 = string.Empty;

        public string WarningMessagePart2
        {
            get => _theWarningMessagePart2;
            set => SetProperty(ref _theWarningMessagePart2, value);
        }

        public string SupportLinkText
        {
            get => _supportLinkText;
            set => SetProperty(ref _supportLinkText, value);
        }

        public Visibility ManualUpdateVisibility
        {
            get => _manualUpdateVisibility;
            set => SetProperty(ref _manualUpdateVisibility, value);
        }

        public Visibility DeviceMissingVisibility
        {
            get => _deviceMissingVisibility;
            set => SetProperty(ref _deviceMissingVisibility, value);
        }

        private string _theDeviceWarningMessage = Resources.Text_RequiredServicesCannotBeFound;

        public string DeviceWarningMessage
        {
            get => _theDeviceWarningMessage;
            set => SetProperty(ref _theDeviceWarningMessage, value);
        }

        public Visibility NetworkDriverUpdateVisibility
        {
            get => _networkDriverUpdate;

            set => SetProperty(ref _networkDriverUpdate, value);
        }

        public Visibility UpdateButtonVisibility
        {
            get => _updateButton;

            set => SetProperty(ref _updateButton, value);
        }

        /// <summary>
        /// Reads and writes MenuName on the current HeaderItem. It therefore needs HeaderItem set
        /// first, which the constructor does, and a write changes the shared item itself.
        /// </summary>
        public string Header
        {
            get => HeaderItem.MenuName;

            set => HeaderItem.MenuName = value;
        }

        private DelegateCommand<object> _hereCommand;

        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance; the
        /// other commands follow the same pattern.
        /// </summary>
        public DelegateCommand<object> HereCommand =>
            _hereCommand ?? (_hereCommand = new DelegateCommand<object>(OnHyperlinkClick));

        private DelegateCommand<object> _feedbackClickCommand;

        public DelegateCommand<object> FeedbackClickCommand => _feedbackClickCommand ??
                                                               (_feedbackClickCommand =
                                                                   new DelegateCommand<object>(OnFeedbackClick));

        private DelegateCommand<string> _restartClickCommand;
        /// <summary>
        /// OnRestartClick takes object, which still converts to the Action&lt;string&gt; this
        /// command needs.
        /// </summary>
        public DelegateCommand<string> RestartClickCommand => _restartClickCommand ??
            (_restartClickCommand =
                new DelegateCommand<string>(OnRestartClick));

        private readonly IRegionManager _regionManager;
        private IMenuItem _headItem;

        /// <summary>
        /// Order matters here. HeaderItem is set before anything can read Header. The installer
        /// link and the visibilities are defaults that the ControlVisibility checks may then
        /// replace. The restart dialog starts hidden.
        /// </summary>
        public StartupSanityCheckControlViewModel()
        {
            HeaderItem = WarningHeaderItem;

            SupportLink = "ftp://ftp.vendor.example/pub/caps-softpaq/Omen/omensdk.exe";
            SupportLinkVisibility = Visibility.Visible;
            ContactSupportVisibility = Visibility.Visible;

            ControlVisibility = Visibility.Collapsed;

            ServiceStopNotifierVisibility = Visibility.Collapsed;

            RestartConfirmVM.DialogContent.MenuVisibility = false;
            // Resolved once; it stays null when ServiceLocator.Current is null.
            _regionManager = CommonServiceLocator.ServiceLocator.Current?.GetInstance<IRegionManager>();
        }

        public IMenuItem HeaderItem
        {
            get => _headItem;
            set => SetProperty(ref _headItem, value);
        }

        /// <summary>
        /// Builds a new header on each call, unlike the four reused items, so a later Header write
        /// on it leaves them untouched. The type must be Info, Warning or Error.
        /// </summary>
        public IMenuItem GenerateHeaderItem(HeaderBackgroundTypes type, string text)
        {
            return new StartupSanityCheckHeader
            {
                HeaderBackgroundType = type,
                MenuName = text,
                MenuData = _headerBackgroundIcon[type]
            };
        }

        /// <summary>
        /// _isProcessing blocks a second install while one runs; it is raised in OnHyperlinkClick
        /// and ProcessOmenSdkSoftpaq and cleared on the finishing paths. _cursor holds the
        /// WaitCursor for the flow and is disposed when the flow ends.
        /// </summary>
        private bool _isProcessing;
        private WaitCursor _cursor;
        /// <summary>
        /// Accepts a Uri or a string. A well-formed absolute link containing exe anywhere starts
        /// ProcessOmenSdkInstallationAsync, which downloads the package named in the config, not
        /// the clicked link. Other well-formed links open with the shell. A link that is not well
        /// formed but contains the services console path opens that console, and any other input is
        /// only logged.
        /// </summary>
        public virtual void OnHyperlinkClick(object obj)
        {
            this.LogInfo($"{this} (OnHyperlinkClick) Function in ");

            string uriString = (obj is Uri uri) ? uri.AbsoluteUri : obj as string;
            if (Uri.IsWellFormedUriString(uriString, UriKind.Absolute))
            {
                if (uriString.Contains("exe"))
                {
                    this.LogInfo($"{this} (OnHyperlinkClick) in Link contains exe and _isProcessing = {_isProcessing} ");
                    // The flag is raised before Task.Run, so a second click that arrives before
                    // the task starts is ignored.
                    if (!_isProcessing)
                    {
                        StartupSanityCheckGA.TrackEvent(GaEventCategory, StartupSanityCheckGA.Action.Update_Clicked,
                            GaEventLabel);
                        _isProcessing = true;
                        // Runs on a pool thread and is not awaited;
                        // ProcessOmenSdkInstallationAsync catches and logs its own exceptions.
                        _ = Task.Run(async () => { await ProcessOmenSdkInstallationAsync(); });
                    }
                    this.LogInfo($"{this} (OnHyperlinkClick) out Link contains exe and _isProcessing = {_isProcessing} ");
                }
                else
                {
                    this.LogInfo($"{this} (OnHyperlinkClick) process link in");
                    Process.Start(new ProcessStartInfo(uriString) { UseShellExecute = true });
                    this.LogInfo($"{this} (OnHyperlinkClick) process link out");
                    StartupSanityCheckGA.TrackEvent(GaEventCategory, StartupSanityCheckGA.Action.Here_Clicked,
                        GaEventLabel);
                }
            }
            else if (uriString.Contains("C:\\Windows\\System32\\services.msc"))
            {
                // Reached for a link that is not a well-formed absolute URI but still names the
                // services console path.
                StartupSanityCheckGA.TrackEvent(GaEventCategory, StartupSanityCheckGA.Action.Services_Clicked,
                    GaEventLabel);
                this.LogInfo($"{this} (OnHyperlinkClick) process SERVICES_MSC in");

                Process.Start(new ProcessStartInfo { FileName = "C:\\Windows\\System32\\services.msc", UseShellExecute = true });

                this.LogInfo($"{this} (OnHyperlinkClick) process SERVICES_MSC out");
            }
            this.LogInfo($"{this} (OnHyperlinkClick) Function out ");
        }

        /// <summary>
        /// Publishes FeedbackClickEvent to its subscribers and records the click under the category
        /// and label from the last TrackGaData.
        /// </summary>
        protected virtual void OnFeedbackClick(object obj)
        {
            FeedbackClickEvent.Instance.Publish();

            StartupSanityCheckGA.TrackEvent(GaEventCategory, StartupSanityCheckGA.Action.Feedback_Clicked,
                GaEventLabel);
        }

        /// <summary>
        /// Shows the restart dialog and hides the stopped-service notice while the dialog is open.
        /// The callback restores both whatever the answer, and only OK restarts the machine.
        /// </summary>
        private void OnRestartClick(object obj)
        {
            StartupSanityCheckGA.TrackEvent(GaEventCategory, StartupSanityCheckGA.Action.OK_Clicked,
                                GaEventLabel);

            RestartConfirmVM.DialogContent.MenuVisibility = true;

            ServiceStopNotifierVisibility = Visibility.Collapsed;

            RestartConfirmVM.CallbackCommand =
                new DelegateCommand<string>((confirm) =>
                {
                    if (confirm.Equals("OK"))
                    {
                        // In shutdown.exe, /r restarts, /t 0 removes the delay and /d records a
                        // planned reason code.
                        Process.Start(new ProcessStartInfo { FileName = "c:\\windows\\system32\\shutdown.exe", Arguments = "/r /t 0 /d p:4:1" });
                    }
                    RestartConfirmVM.DialogContent.MenuVisibility = false;
                    HeaderItem = InfoHeaderItem;
                    ServiceStopNotifierVisibility = Visibility.Visible;
                });

        }

        /// <summary>
        /// Picks which &lt;type&gt;_Setup.flg CreateOmenSdkUpdateFlag writes. The ControlVisibility
        /// checks set ALL, and NONE writes no flag.
        /// </summary>
        public OmenSdkUpdateType OmenSdkUpdateType
        {
            get;
            set;
        }

        #endregion

        #region Network Msg Button Command

        public Visibility NetworkMsgVisibility
        {
            get => _networkMsgVisibility;
            set => SetProperty(ref _networkMsgVisibility, value);
        }

        private DelegateCommand<String> _networkMsgButtonCommand;
        public DelegateCommand<String> NetworkMsgButtonCommand =>
            _networkMsgButtonCommand ?? (_networkMsgButtonCommand =
                new DelegateCommand<String>(OnNetworkMsgButtonClick));

        /// <summary>
        /// Dismisses the no-network message and the progress bar together. A retry then starts with
        /// the bar hidden until ProcessOmenSdkInstallationAsync shows it again.
        /// </summary>
        private void OnNetworkMsgButtonClick(string obj)
        {
            NetworkMsgVisibility = Visibility.Collapsed;
            SoftpaqProgressVisibility = Visibility.Collapsed;
        }

        #endregion

        #region Error Msg Button Command
        public Visibility ErrorMsgVisibility
        {
            get => _errorMsgVisibility;
            set => SetProperty(ref _errorMsgVisibility, value);
        }

        private DelegateCommand<String> _errorMsgButtonCommand;
        public DelegateCommand<String> ErrorMsgButtonCommand =>
            _errorMsgButtonCommand ?? (_errorMsgButtonCommand =
                new DelegateCommand<String>(OnErrorButtonClick));

        private void OnErrorButtonClick(string obj)
        {
            ErrorMsgVisibility = Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// File name appended both to the config base address and to the local download folder in
        /// DownloadOmenSdkConfig, so changing it changes both.
        /// </summary>
        public string SettingFileName
        {
            get => _settingFileName;
            set => _settingFileName = value;
        }
        /// <summary>
        /// Recomputed on every read and created if missing, so each caller gets an existing fixed
        /// subfolder of the user temp path.
        /// </summary>
        public string OmenSdkSoftpaqDownloadFolderPath
        {
            get
            {
                string folderName = "HpOmen";
                string tempFolderPath = Path.GetTempPath();
                string result = Path.Combine(tempFolderPath, folderName);
                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                }
                return result;
            }
        }

        /// <summary>
        /// Percent passed to the block UI. It is 1 at the start, then 1 to 80 during the download
        /// if the download reports 0 to 100, then 80 to 99 while the installer runs, then 100 after
        /// it exits.
        /// </summary>
        public int SoftpaqProgress
        {
            get => _softpaqProgress;
            set => SetProperty(ref _softpaqProgress, value);
        }

        /// <summary>
        /// Starts Hidden rather than Collapsed, so the bar keeps its layout space until it is
        /// shown.
        /// </summary>
        public Visibility SoftpaqProgressVisibility
        {
            get => _softpaqProgressVisibility;
            set => SetProperty(ref _softpaqProgressVisibility, value);
        }

        public string SoftpaqStage
        {
            get => _softpaqStage;
            set => SetProperty(ref _softpaqStage, value);
        }

        #region Fields
        private string _settingFileName = "OmenSdkSoftpaqConfig.json";
        /// <summary>
        /// Download config shared by the whole install flow. It is cleared at the start, filled by
        /// DownloadOmenSdkConfig or GetDefaultConfig, and then read for the package address, hash
        /// and file name.
        /// </summary>
        private SoftpaqDownloadSetting setting;
        private int _softpaqProgress;

        private string _softpaqStage = Resources.Text_Downloading;

        private Visibility _softpaqProgressVisibility = Visibility.Hidden;

        /// <summary>
        /// Root of the system drive with its trailing separator, for example C:\ for
        /// C:\Windows\system32, so _root + swsetup\ gives C:\swsetup\.
        /// </summary>
        private readonly string _root = Path.GetPathRoot(Environment.SystemDirectory);
        #endregion

        #region Methods
        #region Process OMEN SDK Installation

        /// <summary>
        /// Runs on a pool thread started by OnHyperlinkClick. It shows the wait cursor and the
        /// block UI at 1 percent and stops with the network message when offline. Otherwise it
        /// loads the config, downloaded first and embedded on failure, and hands off to
        /// ProcessOmenSdkSoftpaq, which clears _isProcessing when done.
        /// </summary>
        private async Task ProcessOmenSdkInstallationAsync()
        {
            try
            {
                this.LogInfo($"{this} (ProcessOmenSdkInstallationAsync) function in ");

                _cursor = new WaitCursor();

                // Cleared so that this run only uses a config loaded below.
                setting = null;
                SoftpaqProgress = 1;
                SoftpaqStage = Resources.Text_Downloading;
                SoftpaqProgressVisibility = Visibility.Visible;

                // Region navigation must run on the UI thread, so it is queued through the
                // dispatcher instead of being called from this pool thread. It reads
                // SoftpaqProgress when it runs.
                Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
                {
                    var parameters = new Prism.Regions.NavigationParameters();
                    parameters.Add("SoftpaqProgress", SoftpaqProgress);
                    _regionManager.RequestNavigate("EntireRegion", "BlockUIControl", parameters);
                }));

                this.LogInfo($"{this} (ProcessOmenSdkInstallationAsync) IsInternetAvailable: {Networking.IsInternetAvailable}");

                if (!Networking.IsInternetAvailable)
                {
                    HeaderItem = WarningHeaderItem;
                    NetworkMsgVisibility = Visibility.Visible;
                    // This early exit skips ProcessOmenSdkSoftpaq, so it releases the cursor and
                    // the processing flag itself.
                    _cursor?.Dispose();
                    _isProcessing = false;
                    return;
                }
                this.LogInfo($"{this} (ProcessOmenSdkInstallationAsync) Start DownloadOmenSdkConfig");
                var result = await DownloadOmenSdkConfig();
                this.LogInfo($"{this} (ProcessOmenSdkInstallationAsync) Done DownloadOmenSdkConfig, result: {result}");
                if (!result)
                {
                    setting = GetDefaultConfig();
                }
                this.LogInfo($"{this} (ProcessOmenSdkInstallationAsync) Start ProcessOmenSdkSoftpaq");
                await ProcessOmenSdkSoftpaq();
                this.LogInfo($"{this} (ProcessOmenSdkInstallationAsync) function out ");
            }
            catch (Exception e)
            {
                this.LogError($"{this} (ProcessOmenSdkInstallationAsync) : {e.Message}");
            }
        }

        /// <summary>
        /// Downloads the config into the temp folder and stores the parsed result in setting as a
        /// side effect. Path.Combine adds no separator because the base address already ends with a
        /// slash. The null hash means no hash is supplied for this file. Any exception, including
        /// one from calling Equals on a null result, is logged and yields false.
        /// </summary>
        public virtual async Task<bool> DownloadOmenSdkConfig()
        {
            var downloadResult = false;
            var request = new DownloadRequestBuilder(Path.Combine("https://cdn.vendor.example/SDK_DownloadCfg/", SettingFileName),
                                                                        Path.Combine(OmenSdkSoftpaqDownloadFolderPath, SettingFileName), null);
            try
            {
                setting = await CommonUIHelpers.HttpClientHelperDownload(request);
                downloadResult = !setting.Equals(null);
            }
            catch (Exception e)
            {
                this.LogError($"{this} (Download Omen Sdk Config) : {e.Message}");
            }
            return downloadResult;
        }

        /// <summary>
        /// Reads the embedded JSON named by OMEN_SDK_SOFTPAQ_JSON to the end and converts it; the
        /// stream is disposed afterwards.
        /// </summary>
        public virtual SoftpaqDownloadSetting GetDefaultConfig()
        {
            using (Stream stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(OMEN_SDK_SOFTPAQ_JSON))
            {
                return SoftpaqDownloadSetting.Convert(new StreamReader(stream).ReadToEnd());
            }
        }

        /// <summary>
        /// Downloads the package named by setting into the temp folder, accepts it only if its
        /// SHA-256 matches setting.Hash, then installs it through ExecuteSoftpaq. A failure,
        /// including an invalid name from GetSoftpaqFileName, shows the error state with the
        /// package address as the support link. The cursor and _isProcessing are released after the
        /// attempt.
        /// </summary>
        public virtual async Task ProcessOmenSdkSoftpaq()
        {
            _isProcessing = true;
            try
            {
                var request = new DownloadRequestBuilder(setting.FileFullPath, Path.Combine(OmenSdkSoftpaqDownloadFolderPath, GetSoftpaqFileName()), setting.Hash);
                // A leftover file is removed first; otherwise a failed BITS download would still
                // pass the existence check below.
                if (File.Exists(request.FilePath))
                {
                    File.Delete(request.FilePath);
                }

                // Maps download progress onto 1 to 80, leaving 80 to 99 for the installer.
                // Progress 50 gives Math.Round(39.5) = 40 under banker's rounding, plus 1 = 41;
                // progress 100 gives 80.
                Action<double> progressAction = progress =>
                {
                    SoftpaqProgress = (int)Math.Round(progress * 0.79) + 1;
                };

                this.LogInfo($"{this} (ProcessOmenSdkSoftpaq) DownloadByBits Start download");
                await SoftpaqDownloadHelper.DownloadByBits(request, progressAction);

                // The HTTP download is tried only when BITS produced no file at all.
                if(!File.Exists(request.FilePath))
                {
                    this.LogInfo($"{this} (ProcessOmenSdkSoftpaq) DownloadByHttpClient Start download");
                    await SoftpaqDownloadHelper.DownloadByHttpClient(request, progressAction);
                }
                this.LogInfo($"{this} (ProcessOmenSdkSoftpaq) done download");

                // Compares the config hash with the file's SHA-256 as plain strings, so the config
                // value must match the case and format that GenerateSha256 returns.
                if (setting.Hash == HashUtilities.GenerateSha256(request.FilePath) && File.Exists(request.FilePath))
                {
                    this.LogInfo($"{this} (ProcessOmenSdkSoftpaq) Start ExecuteSoftpaq");
                    ExecuteSoftpaq();
                    this.LogInfo($"{this} (ProcessOmenSdkSoftpaq) Done ExecuteSoftpaq");
                }
                else
                {
                    this.LogInfo($"{this} (ProcessOmenSdkSoftpaq) Download fail");

                    // If the connection is gone at this point, the same network message as the
                    // early check is shown. Otherwise the error message offers the package address
                    // for manual download and records the GA data used by later clicks.
                    if (!Networking.IsInternetAvailable)
                    {
                        HeaderItem = WarningHeaderItem;
                        NetworkMsgVisibility = Visibility.Visible;
                    }
                    else
                    {
                        this.LogInfo($"{this} (ProcessOmenSdkSoftpaq) setting.Hash: {setting.Hash}");
                        HeaderItem = WarningHeaderItem;
                        ErrorMsgVisibility = Visibility.Visible;
                        SupportLinkVisibility = Visibility.Visible;
                        SupportLink = setting.FileFullPath;
                        TrackGaData(StartupSanityCheckGA.ScreenView.ProblemDownloadingPackage, StartupSanityCheckGA.Category.Download, StartupSanityCheckGA.Label.NA);
                    }
                }
            }
            catch (Exception e)
            {
                this.LogError($"ProcessOmenSdkSoftpaq : {e}");
                HeaderItem = WarningHeaderItem;
                ErrorMsgVisibility = Visibility.Visible;
                SupportLinkVisibility = Visibility.Visible;
                SupportLink = setting.FileFullPath;
            }
            _cursor?.Dispose();
            _isProcessing = false;
        }

        
        /// <summary>
        /// Runs on the pool thread. It prepares the flag folder, runs the installer and blocks
        /// until it exits, then checks the exit code and the installed version. Each early failure
        /// sets its own message and header, calls HideBlockUI and returns. Success sets RebootLater
        /// and shows the restart area, and an exception falls through to the generic error state at
        /// the end.
        /// </summary>
        public virtual void ExecuteSoftpaq()
        {
            var needToRestartPC = false;            
            try
            {
                SoftpaqStage = Resources.Text_Installing;
                // A failure to create the folder or the flag files is shown as an access error and
                // offers manual download.
                if (!PrepareSoftpaqEnvironment())
                {
                    _isProcessing = false;
                    ManualUpdateVisibility = Visibility.Visible;
                    UpdateUIMessage(Resources.Text_Manual_Download_Desc);
                    HeaderItem = GenerateHeaderItem(HeaderBackgroundTypes.Error,
                        Resources.Text_Sanity_Title_Error_System_Unauthorized_Access_Exception);
                    TrackGaData(StartupSanityCheckGA.ScreenView.UnauthorizedAccessException, StartupSanityCheckGA.Category.OMENSDK, StartupSanityCheckGA.Label.UnauthorizedAccessException);
                    HideBlockUI();
                    return;
                }

                Process process = ExecuteSoftpaqProcess();
                this.LogInfo($"ExecuteSoftpaq ExitCode: {process.ExitCode}");
                   
                //To wait for Install Shield Ready. if not, progress bar can not show 100% > 90%
                SoftpaqProgress = 100;
                System.Threading.Thread.Sleep(2000);

                // Only exit code 0 counts as installed. Any other code ends with the
                // installation-failed message and skips the version check.
                if (process.ExitCode == 0)
                {
                    needToRestartPC = true;
                }
                else
                {                    
                    _isProcessing = false;                    
                    HeaderItem = WarningHeaderItem;
                    UpdateUIMessage(Resources.Text_Sanity_Sdk_Installation_Failed);
                    HideBlockUI();
                    return;
                }

                // A clean exit still needs the extracted version to equal the installed one;
                // otherwise the user is sent to manual download.
                if (!IsOmenSdkVersionUpdated())
                {
                    _isProcessing = false;
                    ManualUpdateVisibility = Visibility.Visible;
                    UpdateUIMessage(Resources.Text_Manual_Download_Desc);
                    HeaderItem = GenerateHeaderItem(HeaderBackgroundTypes.Error,
                        Resources.Text_Sanity_Title_Error_System_Unauthorized_Access_Exception);
                    TrackGaData(StartupSanityCheckGA.ScreenView.OMENSDKOutOfDate, StartupSanityCheckGA.Category.OMENSDK, StartupSanityCheckGA.Label.OMENSDKOutOfDate);
                    HideBlockUI();
                    return;
                }                
            }
            catch (Exception e)
            {
                // Leaving the flag false sends the flow to the generic error state below.
                this.LogError("OnFtpDownloadProcessing " + e.Message);
                needToRestartPC = false;
            }

            // Runs for both outcomes. The early returns above call it themselves because they skip
            // this point.
            HideBlockUI();

            if (needToRestartPC)
            {
                // Writes the reboot flag, so the next ControlVisibility check lands in the
                // pending-reboot branch.
                RebootLater = true;
                Application.Current?.Dispatcher.Invoke(() => HeaderItem = InfoHeaderItem);
                RestartVisibility = Visibility.Visible;
                TrackGaData(StartupSanityCheckGA.ScreenView.RebootAfterUpdate, StartupSanityCheckGA.Category.Info, StartupSanityCheckGA.Label.NA);
            }
            else
            {
                SoftpaqProgressVisibility = Visibility.Collapsed;
                _isProcessing = false;
                Application.Current?.Dispatcher.Invoke(() => HeaderItem = WarningHeaderItem);
                ErrorMsgVisibility = Visibility.Visible;
                SupportLinkVisibility = Visibility.Visible;
                SupportLink = setting.FileFullPath;
            }
        }

        /// <summary>
        /// Reads the version from OMENSDK_Ver.exe in the extraction folder and checks it for
        /// equality with the installed SDK version. With Softpaq sp123.exe and _root C:\, the path
        /// read is C:\swsetup\sp123\OMENSDK_Ver.exe.
        /// </summary>
        private bool IsOmenSdkVersionUpdated()
        {
            string folderName = setting.Softpaq.Replace(".exe", "");
            var installedVersion = SanityCheckUtilities.GetOmenSdkVersion(_root + "swsetup\\" + folderName + "\\OMENSDK_Ver.exe");
            var currentVersion = SanityCheckUtilities.GetOmenSdkVersion();
            var isOmenSdkVersionUpdated = installedVersion == currentVersion;
            return isOmenSdkVersionUpdated;
        }

        /// <summary>
        /// Starts the downloaded package with /s and an /f switch naming the swsetup folder that
        /// PrepareSoftpaqEnvironment filled. It then blocks the calling thread until the Exited
        /// handler clears waitForProcess, moving the bar forward every 500 ms.
        /// </summary>
        private Process ExecuteSoftpaqProcess()
        {
            Process softpaqProcess = new Process();
            bool waitForProcess = true;
            ProcessStartInfo processStart = new ProcessStartInfo();
            //Use the extracted folder name of softpaq. example sp106527
            string softpaqFileName = GetSoftpaqFileName();
            string softpaqName = softpaqFileName.ToLower().Replace(".exe", "");
            // Shell execution lets the package raise its elevation prompt, which the log lines
            // around Start mark.
            processStart.UseShellExecute = true;
            processStart.FileName = Path.Combine(OmenSdkSoftpaqDownloadFolderPath, softpaqFileName);
            processStart.Arguments = "/s /f " + _root + "swsetup\\" + softpaqName;
            processStart.WindowStyle = ProcessWindowStyle.Normal;
        
            // Without this, Exited never fires and the wait loop below would not end.
            softpaqProcess.EnableRaisingEvents = true;
            softpaqProcess.StartInfo = processStart;
            softpaqProcess.Exited += (s, e) =>
            {
                waitForProcess = false;
            };
            OMENEventSource.Log.Info("ExecuteSoftpaq() show UAC Start, softpaqName: " + softpaqName);
            softpaqProcess.Start();
            OMENEventSource.Log.Info("ExecuteSoftpaq() show UAC End");
            int times = 0;
            while (waitForProcess)
            {
                // Starts at 80 and adds 0.2 per half second. At times 3, Math.Round(0.6) = 1 gives
                // 81; at times 93, Round(18.6) = 19 gives 99, the cap, after about 46 seconds.
                var progress = Math.Round(times++ * 0.2) + 80;
                SoftpaqProgress = (int)(progress > 99 ? 99 : progress);
                System.Threading.Thread.Sleep(500);
            }
            return softpaqProcess;
        }

        /// <summary>
        /// Returns the configured package name only when it is a bare file name: not empty, no
        /// invalid file name characters, no directory part, and not just dots around .exe. For
        /// example, sp123.exe passes, ..\x.exe fails, and ..exe fails because removing .exe and
        /// trimming dots leaves nothing. The name feeds the download path, the /f argument and the
        /// flag folder, so a bad value throws InvalidDataException.
        /// </summary>
        private string GetSoftpaqFileName()
        {
            string softpaq = setting.Softpaq;
            if (string.IsNullOrEmpty(softpaq)
                || softpaq.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
                || softpaq != Path.GetFileName(softpaq)
                || softpaq.Replace(".exe", "").Trim('.').Length == 0)
            {
                throw new InvalidDataException($"Invalid softpaq name: {softpaq}");
            }
            return softpaq;
        }

        /// <summary>
        /// Setting ControlVisibility reruns its checks, so the assignments after it override what
        /// those checks wrote. For the same reason, callers set HeaderItem after calling this.
        /// </summary>
        private void UpdateUIMessage(string message)
        {
            ControlVisibility = Visibility.Visible;
            SoftpaqProgressVisibility = Visibility.Collapsed;
            ServiceStopNotifierVisibility = Visibility.Collapsed;
            NetworkDriverUpdateVisibility = Visibility.Collapsed;
            DeviceWarningMessage = message;
            SupportLinkVisibility = Visibility.Visible;
            SupportLink = setting.FileFullPath;
        }

        /// <summary>
        /// Queues a BlockUIControl navigation with SoftpaqProgress 100, the counterpart of the
        /// navigation with 1 at the start of ProcessOmenSdkInstallationAsync. It does nothing
        /// without an application, dispatcher or region manager.
        /// </summary>
        private void HideBlockUI()
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                var parameters = new Prism.Regions.NavigationParameters();
                parameters.Add("SoftpaqProgress", 100);
                _regionManager?.RequestNavigate("EntireRegion", "BlockUIControl", parameters);
            }));
        }

        /// <summary>
        /// Creates &lt;root&gt;swsetup\&lt;name&gt; with noui.flg, noreboot.flg and, unless the
        /// DeviceModel lighting-support flag is set, a third flag file, then the update-type flag.
        /// Any exception, including an invalid name, returns false, which ExecuteSoftpaq shows as
        /// an access error.
        /// </summary>
        public virtual bool PrepareSoftpaqEnvironment()
        {
            bool environmentPrepared = false;
            try
            {
                string softpaqNumber = GetSoftpaqFileName().Replace(".exe", "");
                string softpaqPath = _root + "swsetup\\" + softpaqNumber;
                string softpaqNoUiFilePath = softpaqPath + "\\noui.flg";
                string softpaqNoHyperXFilePath = softpaqPath + "\\noHyperX.flg";
                string softpaqNoRebootFilePath = softpaqPath + "\\noreboot.flg";

                if (!Directory.Exists(softpaqPath))
                {
                    Directory.CreateDirectory(softpaqPath);
                }
                if (!File.Exists(softpaqNoUiFilePath))
                {
                    File.Create(softpaqNoUiFilePath);
                }
                if (!File.Exists(softpaqNoHyperXFilePath) && !DeviceModel.IsKingstonFuryLightingSupport)
                {
                    File.Create(softpaqNoHyperXFilePath);
                }
                if (!File.Exists(softpaqNoRebootFilePath))
                {
                    File.Create(softpaqNoRebootFilePath);
                }

                CreateOmenSdkUpdateFlag(softpaqPath);

                environmentPrepared = true;
            }
            catch (Exception e)
            {
                this.LogError($"PrepareSoftpaqEnvironment : {e.Message}");
            }

            return environmentPrepared;
        }

        /// <summary>
        /// Removes every existing &lt;type&gt;_Setup.flg first, so at most one remains. It then
        /// writes the flag for OmenSdkUpdateType, for example ALL_Setup.flg, unless the type is
        /// NONE. Errors are logged and do not fail the preparation.
        /// </summary>
        private void CreateOmenSdkUpdateFlag(string softpaqPath)
        {
            CleanupOmenSdkUpdateFlag(softpaqPath);
            try
            {
                var flagPath = $"{softpaqPath}\\{OmenSdkUpdateType.ToString()}_Setup.flg";
                if (!File.Exists(flagPath) && OmenSdkUpdateType != OmenSdkUpdateType.NONE)
                {
                    File.Create(flagPath);
                }
            }
            catch (Exception e)
            {
                this.LogError($"CreateOmenSdkUpdateFlag : {e}");
            }
        }

        /// <summary>
        /// Handles one file per OmenSdkUpdateType value. The first exception stops the loop,
        /// leaving later flags in place, and is logged.
        /// </summary>
        private void CleanupOmenSdkUpdateFlag(string softpaqPath)
        {
            try
            {
                foreach (var enumItem in Enum.GetValues(typeof(OmenSdkUpdateType)))
                {
                    var flagPath = $"{softpaqPath}\\{enumItem}_Setup.flg";
                    if (File.Exists(flagPath))
                    {
                        File.Delete(flagPath);
                    }
                }
            }
            catch (Exception e)
            {

                this.LogError($"CreateOmenSdkUpdateFlag : {e}");
            }
        }

        #endregion

        #region GA

        public StartupSanityCheckGA.ScreenView GaEventScreenView { get; set; }
        public StartupSanityCheckGA.Category GaEventCategory { get; set; }
        public StartupSanityCheckGA.Action GaEventAction { get; set; }
        public StartupSanityCheckGA.Label GaEventLabel { get; set; }

        /// <summary>
        /// Records a screen view now and stores the category and label that the Update, Here,
        /// Services, Feedback and OK click events send later. A click before any TrackGaData sends
        /// the enums' default values.
        /// </summary>
        public void TrackGaData(StartupSanityCheckGA.ScreenView screenView, StartupSanityCheckGA.Category category, StartupSanityCheckGA.Label label)
        {
            StartupSanityCheckGA.TrackScreenViewHit(screenView);
            GaEventScreenView = screenView;
            GaEventCategory = category;
            GaEventLabel = label;
        }

        #endregion

        #region Restart UI      

        public Visibility RestartVisibility
        {
            get => _restartVisibility;
            set => SetProperty(ref _restartVisibility, value);
        }

        public string RestartString
        {
            get => _restartString;
            set => SetProperty(ref _restartString, value);
        }

        public Visibility RestartLaterVisibility
        {
            get => _restartLaterVisibility;
            set => SetProperty(ref _restartLaterVisibility, value);
        }

        /// <summary>
        /// The getter asks SanityCheckRestartRequiredHelper whether the OmenSDKInstallRebootLater
        /// flag exists. The setter writes that flag through WriteFlagtoRunOnce.
        /// </summary>
        public bool RebootLater

        {
            get => SanityCheckRestartRequiredHelper.CheckRebootRegExist("OmenSDKInstallRebootLater");
            set => SanityCheckRestartRequiredHelper.WriteFlagtoRunOnce("OmenSDKInstallRebootLater");
        }
        private Visibility _restartLaterVisibility;

        private DelegateCommand<String> _restartButtonCommand;
        public DelegateCommand<String> RestartButtonCommand =>
            _restartButtonCommand ?? (_restartButtonCommand =
                new DelegateCommand<String>(OnRestartButtonClick));

        /// <summary>
        /// The rebootLater parameter switches to the pending-reboot text. Any other parameter,
        /// including null, restarts the machine immediately.
        /// </summary>
        private void OnRestartButtonClick(string obj)
        {
            if (obj == "rebootLater")
            {
                StartupSanityCheckGA.TrackEvent(StartupSanityCheckGA.Category.Info,
                   StartupSanityCheckGA.Action.RebootLater_Clicked, StartupSanityCheckGA.Label.NA);
                Application.Current.Dispatcher.Invoke(() => HeaderItem = InfoHeaderItem);
                RestartLaterVisibility = Visibility.Collapsed;
                RestartString = Resources.Text_PleaseRebootPC;
                StartupSanityCheckGA.TrackScreenViewHit(StartupSanityCheckGA.ScreenView.UpdateIsPendingReboot);
            }
            else
            {
                // send GA message
                StartupSanityCheckGA.TrackEvent(StartupSanityCheckGA.Category.Info, StartupSanityCheckGA.Action.RebootNow_Clicked, StartupSanityCheckGA.Label.NA);
                Process.Start("shutdown", "/r /t 0 /d p:4:1");
            }
        }

        public DelegateCommand<object> WebDownloadCommand => _webDownloadCommand ??
        (_webDownloadCommand = new DelegateCommand<object>(OnWebDownloadClick));
        private DelegateCommand<object> _webDownloadCommand;
        /// <summary>
        /// Opens any well-formed absolute link with the shell and ignores other input. Unlike
        /// OnHyperlinkClick, it never starts the install flow.
        /// </summary>
        public virtual void OnWebDownloadClick(object obj)
        {
            string uriString = string.Empty;

            if (obj is Uri)
            {
                uriString = (obj as Uri).AbsoluteUri;
            }
            else
            {
                uriString = obj as string;
            }
            if (!Uri.IsWellFormedUriString(uriString, UriKind.Absolute))
            {
                return;
            }
            Process.Start(new ProcessStartInfo(uriString) { UseShellExecute = true });
        }

        /// <summary>
        /// Every read resets the dialog title, so a MenuName set elsewhere lasts only until the
        /// next read.
        /// </summary>
        public virtual CommonConfirmDialogViewModel RestartConfirmVM
        {
            get
            {
                _restartConfirmVM.DialogContent.MenuName = Resources.Text_RestartYourPcNow;
                return _restartConfirmVM;
            }
            set => SetProperty(ref _restartConfirmVM, value);
        }
        protected CommonConfirmDialogViewModel _restartConfirmVM = new CommonConfirmDialogViewModel();
        #endregion

        #endregion
    }
}
