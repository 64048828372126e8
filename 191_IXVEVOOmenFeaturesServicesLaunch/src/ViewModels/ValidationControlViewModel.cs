/*
 * Runs a startup sanity-check panel. The constructor calls StartValidation, which uses the
 * reboot-later flag, the device kind and the service and device status from the injected model to
 * choose a screen: a reboot reminder, a missing device or service warning, a stopped-services
 * notice, an Intel XTU out-of-date error or a legacy-platform warning. It can also mark itself
 * done, and IsDone then collapses the whole module. Clicking the driver link starts a background
 * task: it downloads a config (falling back to an embedded JSON), downloads the softpaq by BITS
 * and then HTTP, checks its SHA-256, runs it silently and shows a restart prompt. That task stores
 * the reboot-later flag that StartValidation and OnNavigatedTo later read. TrackGaData records the
 * category and label that later click events reuse, so clicks tracked before any TrackGaData call
 * carry the enums' default values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.Updater;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Launch.Validation.Module.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Launch.Validation.Module.ViewModels
{
    using StartupSanityCheckHeader = Core.UI.Common.ViewModels.StartupSanityCheckHeader;

    public class ValidationControlViewModel : BindableBase, IRegionMemberLifetime, INavigationAware
    {
        /// <summary>
        /// Backing field for IsDone; the setter also drives ModuleVisibility, so the two never
        /// disagree.
        /// </summary>
        private bool _isDone;

        public bool IsDone
        {
            get
            {
                return _isDone;
            }
            set
            {
                SetProperty(ref _isDone, value);
                // true collapses the panel and false shows it. StartValidation's first line sets
                // false, so the Collapsed value from the constructor is immediately replaced by
                // Visible until a branch sets IsDone back to true.
                ModuleVisibility = IsDone ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private Visibility _moduleVisibility;
        public Visibility ModuleVisibility
        {
            get
            {
                return _moduleVisibility;
            }
            set
            {
                SetProperty(ref _moduleVisibility, value);
            }
        }

        private string _warningMessage;
        public string WarningMessage
        {
            get { return _warningMessage; }
            set { SetProperty(ref _warningMessage, value); }
        }
        private string _warningMessagePart2;
        public string WarningMessagePart2
        {
            get { return _warningMessagePart2; }
            set { SetProperty(ref _warningMessagePart2, value); }
        }

        private string _supportLinkText;
        public string SupportLinkText
        {
            get { return _supportLinkText; }
            set { SetProperty(ref _supportLinkText, value); }
        }

        private string _supportLink;
        public string SupportLink
        {
            get { return _supportLink; }
            set
            {
                SetProperty(ref _supportLink, value);
                // The support link's visibility follows its value: null or empty collapses it and
                // any other string shows it. Whichever of SupportLink and SupportLinkVisibility is
                // assigned last decides what the view shows.
                SupportLinkVisibility = string.IsNullOrEmpty(SupportLink) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private Visibility _supportLinkVisibility;
        public Visibility SupportLinkVisibility
        {
            get { return _supportLinkVisibility; }
            set { SetProperty(ref _supportLinkVisibility, value); }
        }

        private Visibility _connectSupportVisibility;
        public Visibility ConnectSupportVisibility
        {
            get { return _connectSupportVisibility; }
            set { SetProperty(ref _connectSupportVisibility, value); }
        }

        private bool _dontShowAgain;
        public bool DontShowAgain
        {
            get { return _dontShowAgain; }
            set
            {
                SetProperty(ref _dontShowAgain, value);
                // Mirrors the checkbox into the model, whose DontShowAgain value the old-product
                // branch of StartValidation reads to skip its warning.
                _model.DontShowAgain = value;
            }
        }

        private Visibility _dontShowAgainVisibility;
        public Visibility DontShowAgainVisibility
        {
            get { return _dontShowAgainVisibility; }
            set { SetProperty(ref _dontShowAgainVisibility, value); }
        }

        /// <summary>
        /// The string the close button passes to CloseClickCommand. OnCloseClick branches on it:
        /// the localized OK text, the localized Close text or "close", or "XTUNotSupport".
        /// </summary>
        private string _closeCmdParamet;
        public string CloseCmdParamet
        {
            get { return _closeCmdParamet; }
            set { SetProperty(ref _closeCmdParamet, value); }
        }

        /// <summary>
        /// A plain auto-property that raises no change notification; it is only assigned in
        /// StartValidation, before the view would read it.
        /// </summary>
        public string CloseImgParamet { get; set; }

        /// <summary>
        /// Besides enabling the button, this flag guards the driver install. OnHyperlinkClick
        /// starts an install only while it is true and clears it first, and
        /// ProcessOmenDriverSoftpaqAsync sets it true again when it finishes.
        /// </summary>
        private bool _clsoeButtonEnable;
        public bool CloseButtonEnable
        {
            get { return _clsoeButtonEnable; }
            set { SetProperty(ref _clsoeButtonEnable, value); }
        }

        private Visibility _serviceStopNotifierVisibility;
        public Visibility ServiceStopNotifierVisibility
        {
            get { return _serviceStopNotifierVisibility; }
            set { SetProperty(ref _serviceStopNotifierVisibility, value); }
        }

        /// <summary>
        /// Text listing the stopped services, filled by OmenServicesHelper.GetStoppedServices in
        /// the stopped-service branch; empty until then.
        /// </summary>
        private string _theStoppedServices;
        public string TheStoppedServices
        {
            get { return _theStoppedServices; }
            set { SetProperty(ref _theStoppedServices, value); }
        }

        /// <summary>
        /// Commands are created lazily on first read and cached in their fields, so the view always
        /// binds the same instance.
        /// </summary>
        private DelegateCommand<object> _hereCommand;
        public DelegateCommand<object> HereCommand
        {
            get
            {
                return _hereCommand ?? (_hereCommand = new DelegateCommand<object>(OnHyperlinkClick));
            }
        }

        private DelegateCommand<object> _feedbackClickCommand;
        public DelegateCommand<object> FeedbackClickCommand
        {
            get { return _feedbackClickCommand ?? (_feedbackClickCommand = new DelegateCommand<object>(OnFeedbackClick)); }
        }

        private DelegateCommand<string> _closeClickCommand;
        public DelegateCommand<string> CloseClickCommand
        {
            get { return _closeClickCommand ?? (_closeClickCommand = new DelegateCommand<string>(OnCloseClick)); }
        }


        /// <summary>
        /// System IDs compared against DeviceModel.ThisSystemID in the old-product branch. A match
        /// replaces the old-product message with the legacy-only one and sets the legacy link.
        /// </summary>
        private readonly List<string> LegacyOnlyPlatforms = new List<string>{ "81B6", "82E0", "8268" };

        /// <summary>
        /// _model must be assigned before StartValidation runs, because the gaming branch calls the
        /// model for service and device status and the old-product branch reads its DontShowAgain
        /// value.
        /// </summary>
        public ValidationControlViewModel(IValidationModel model)
        {
            ModuleVisibility = Visibility.Collapsed;
            SupportLinkText = Properties.Resources.Text_Here;
            SupportLinkVisibility = Visibility.Collapsed;
            ConnectSupportVisibility = Visibility.Collapsed;
            DontShowAgainVisibility = Visibility.Collapsed;
            CloseButtonEnable = true;
            ServiceStopNotifierVisibility = Visibility.Collapsed;
            TheStoppedServices = string.Empty;
            _model = model;
            StartValidation();
        }

        /// <summary>
        /// Header shown for the reboot reminder, both in StartValidation and in OnNavigatedTo.
        /// </summary>
        private readonly StartupSanityCheckHeader _infoHeaderItem = new StartupSanityCheckHeader
            {
                HeaderBackgroundType = HeaderBackgroundTypes.Info,
                MenuName = Core.UI.Common.Properties.Resources.Text_INFO,
                MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_info_blue.png"
            };
        /// <summary>
        /// Header for every warning screen. It is a single mutable instance:
        /// CheckXTUVersionSuccessfull rewrites its background, title and icon to the error style,
        /// and later uses such as the download-failure screens then show that error style too.
        /// </summary>
        private readonly StartupSanityCheckHeader _warningHeaderItem = new StartupSanityCheckHeader
            {
                HeaderBackgroundType = HeaderBackgroundTypes.Warning,
                MenuName = Core.UI.Common.Properties.Resources.Text_Warning_Capital,
                MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_warning_black.png"
            };
        /// <summary>
        /// Starts true and only becomes false when the stopped-service branch finds an unsupported
        /// XTU version. OnCloseClick reads it for the "XTUNotSupport" action.
        /// </summary>
        private bool _isIntelXTUSupport = true;
        private IValidationModel _model;

        private IMenuItem _headerItem;
        public IMenuItem HeaderItem
        {
            get
            {
                return _headerItem;
            }
            set
            {
                SetProperty(ref _headerItem, value);
            }
        }

        /// <summary>
        /// Branches are tried in a fixed priority. A pending reboot flag wins over everything; then
        /// gaming products are checked by service and device status; every other product is checked
        /// only for being an old platform.
        /// </summary>
        private void StartValidation()
        {
            IsDone = false;
            CloseImgParamet = Properties.Resources.Text_OK;
            try
            {
                // Reads the "OghServiceInstallRebootLater" flag that ExecuteSoftpaq sets after a
                // successful install.
                if (RebootLater)
                {
                    HeaderItem = _infoHeaderItem;
                    RestartVisibility = Visibility.Visible;
                    RestartLaterVisibility = Visibility.Collapsed;
                    RestartString = Properties.Resources.Text_RebootWarning2;
                    TrackGaData(StartupSanityCheckGA.ScreenView.View_Remind_to_reboot_after_driver_install, StartupSanityCheckGA.Category.Install_driver_OGH, StartupSanityCheckGA.Label.Close_OGH_after_driver_install);
                }
                else if (DeviceModel.IsGamingProduct)
                {
                    // Maps each service that is not working to its status, so an empty map means
                    // every checked service is running.
                    Dictionary<string, ServiceStatus> hpNonWorkingServices = _model.GetHpNonWorkingServices();
                    DeviceStatus deviceStatus = _model.GetHpDeviceStatus();
                    this.LogInfo($"Service status: {hpNonWorkingServices.ToString()}, Device status: {deviceStatus.ToString()}");

                    // Gaming screens use the connect-support area instead of the don't-show-again
                    // checkbox, and the OK text routes the close button to the region-done path in
                    // OnCloseClick.
                    DontShowAgainVisibility = Visibility.Collapsed;
                    ConnectSupportVisibility = Visibility.Visible;
                    CloseCmdParamet = Properties.Resources.Text_OK;

                    var fusion = OmenServicesHelper.HPServices[OmenServicesHelper.FUSION_SERVICE];
                    //all are good
                    if (hpNonWorkingServices.Count == 0)
                    {
                        IsDone = true;
                    }
                    //service is not exist
                    else if (hpNonWorkingServices.ContainsValue(ServiceStatus.NotExisting))
                    {
                        // Missing services outrank stopped ones. A map with one NotExisting and
                        // one Stoped entry takes this branch, so the stopped-services list is
                        // never shown.
                        HeaderItem = _warningHeaderItem;
                        //IXVEVO device not exist
                        if (deviceStatus == DeviceStatus.NotExisting)
                        {
                            // A missing device is reported instead of the missing service because
                            // it is checked first. The site link set here makes
                            // SupportLinkVisibility Visible through the SupportLink setter.
                            WarningMessage = Core.UI.Common.Properties.Resources.Text_DeviceMissing;
                            WarningMessagePart2 = Core.UI.Common.Properties.Resources.Text_DeviceMissingPart2;
                            SupportLinkText = Core.UI.Common.Properties.Resources.Text_Website;
                            SupportLink = "https://support.vendor.example/";

                            TrackGaData(StartupSanityCheckGA.ScreenView.View_HP_related_device_missing_warning,
                                StartupSanityCheckGA.Category.Install_driver_OGH, StartupSanityCheckGA.Label.Hp_related_device_missing);
                        }
                        //service is not exist
                        else
                        {
                            WarningMessage = Properties.Resources.Text_ServiceNotExist;
                            // This link contains the "sp96167" token that OnHyperlinkClick looks
                            // for, so clicking it starts the in-app download and install instead
                            // of opening a browser.
                            SupportLink = "https://ftp.vendor.example/pub/softpaq/sp96001-96500/sp96167.exe";
                            
                            TrackGaData(StartupSanityCheckGA.ScreenView.View_Service_missing_warning,
                                StartupSanityCheckGA.Category.Install_driver_OGH, StartupSanityCheckGA.Label.Service_missing_warning);
                        }
                    }
                    //service stop
                    else if (hpNonWorkingServices.ContainsValue(ServiceStatus.Stoped))
                    {
                        // The XTU check runs before anything is shown. On failure it has already
                        // set the error header, message and close parameter, and the early return
                        // keeps the stopped-services notifier from replacing that screen.
                        _isIntelXTUSupport = CheckXTUVersionSuccessfull();
                        if (!_isIntelXTUSupport)
                        {
                            return;
                        }
                        HeaderItem = _warningHeaderItem;
                        ServiceStopNotifierVisibility = Visibility.Visible;
                        WarningMessage = Properties.Resources.Text_ServiceStop;
                        TheStoppedServices = OmenServicesHelper.GetStoppedServices(hpNonWorkingServices);
                        // This string embeds the Services console path. Whenever it is not
                        // accepted as a well-formed absolute URI, OnHyperlinkClick matches that
                        // path and opens the console.
                        SupportLink = "ftp://ftp.vendor.example/pub/softpaq/sp96001-96500/C:\\Windows\\System32\\services.msc";
                        
                        TrackGaData(StartupSanityCheckGA.ScreenView.View_Service_stopped_warning,
                                StartupSanityCheckGA.Category.Install_driver_OGH, StartupSanityCheckGA.Label.Service_stopped_warning);
                    }
                    else
                    {
                        // Any other non-working status, neither missing nor stopped, is treated as
                        // acceptable and hides the panel.
                        IsDone = true;
                    }
                }
                else
                {
                    // Non-gaming products offer the don't-show-again checkbox and hide both
                    // support areas.
                    DontShowAgainVisibility = Visibility.Visible;
                    ConnectSupportVisibility = Visibility.Collapsed;
                    SupportLinkVisibility = Visibility.Collapsed;
                    CloseCmdParamet = Properties.Resources.Text_OK;

                    if (DeviceModel.IsOldOmenProduct)
                    {
                        // A don't-show-again choice the user made earlier, held by the model,
                        // suppresses the old-product warning completely.
                        if (_model.DontShowAgain)
                        {
                            IsDone = true;
                            return;
                        }
                        HeaderItem = _warningHeaderItem;

                        WarningMessage = Properties.Resources.Text_OldOmen;

                        // The generic old-product warning above stays in place unless this system
                        // ID is in LegacyOnlyPlatforms.
                        var oghPlatform = DeviceModel.ThisSystemID;
                        if (LegacyOnlyPlatforms.Contains(oghPlatform))
                        {
                            WarningMessage = Properties.Resources.Text_LegacyOnly;

                            // SupportLink is assigned on the next line, and its setter makes the
                            // link Visible again because the string is not empty.
                            SupportLinkVisibility = Visibility.Collapsed;
                            SupportLink = "https://ftp.vendor.example/pub/softpaq/sp84001-84500/sp84071.exe";
                            
                            TrackGaData(StartupSanityCheckGA.ScreenView.View_OMEN_by_HP_software_support_for_legacy_devices_warning,
                                StartupSanityCheckGA.Category.Install_driver_OGH, StartupSanityCheckGA.Label.Service_missing_warning_legacy);
                        }
                    }
                    else
                    {
                        // Products that are neither gaming nor old need no check.
                        IsDone = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during validation hides the panel and is logged, so a failed check
                // does not leave a half-filled screen visible.
                IsDone = true;
                this.LogError($"StartValidation(), error = {ex.Message}");
            }
        }

        /// <summary>
        /// Returns true for non-Intel chipsets. It also returns true for Intel platforms whose
        /// platform features and matching SSID plug-in features include neither overclocking
        /// control nor performance-tuning protection. It returns false only when one of those
        /// features is present and the device library reports the installed XTU version as
        /// unsupported; in that case it also switches the header to the error style and sets the
        /// message and close parameter.
        /// </summary>
        private bool CheckXTUVersionSuccessfull()
        {
            var isSupported = true;
            if (DeviceModel.OmenPlatform.ChipsetVendor != ChipsetType.Intel)
            {
                return isSupported;
            }
            // As in OnCloseClick, an unmatched SSID yields a default record whose PlugAbleFeatures
            // is null, so the list is checked for null before it is read.
            var supportedSSID = DeviceModel.OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID.Equals(DeviceModel.ThisSystemID));
            if (DeviceModel.OmenPlatform.Feature.Contains(DeviceEnums.DeviceFeature.OverclockingControl.ToString()) ||
                DeviceModel.OmenPlatform.Feature.Contains(DeviceEnums.DeviceFeature.IntelPerformanceTuningProtection.ToString()) ||
                (supportedSSID.PlugAbleFeatures != null &&
                 (supportedSSID.PlugAbleFeatures.Contains(DeviceEnums.DeviceFeature.OverclockingControl.ToString()) ||
                  supportedSSID.PlugAbleFeatures.Contains(DeviceEnums.DeviceFeature.IntelPerformanceTuningProtection.ToString()))))
            {
                // The version check is only made when an XTU-dependent feature exists, so
                // platforms without those features never reach the device library here.
                if (!DeviceLibSingletonModel.Instance.CheckXTUVersionSupport())
                {
                    _warningHeaderItem.HeaderBackgroundType = HeaderBackgroundTypes.Error;
                    _warningHeaderItem.MenuName = Core.UI.Common.Properties.Resources.Text_Sanity_Title_Error_Intel_Xtu_Version_Out_Of_Date;
                    _warningHeaderItem.MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Error.png";
                    HeaderItem = _warningHeaderItem;
                    WarningMessage = Core.UI.Common.Properties.Resources.Text_Sanity_Sdk_OutOfDate;
                    // This value must match the literal that OnCloseClick tests; it routes the
                    // close button to the overclocking or undervolt page.
                    CloseCmdParamet = "XTUNotSupport";
                    isSupported = false;
                }
            }
            return isSupported;
        }

        /// <summary>
        /// Accepts a Uri or a string. For well-formed absolute URLs, the driver softpaq link starts
        /// the in-app install and any other link opens through the shell. A string that is not a
        /// well-formed URI is only acted on when it contains the Services console path.
        /// </summary>
        public void OnHyperlinkClick(object obj)
        {
            string url = obj is Uri ? (obj as Uri).AbsoluteUri : obj as string;
            if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                if (url.Contains("sp96167"))
                {
                    // The install starts only while the close button is enabled, and the flag is
                    // cleared before the task starts, so further clicks during a running install
                    // are ignored.
                    if (CloseButtonEnable)
                    {
                        StartupSanityCheckGA.TrackEvent(
                            StartupSanityCheckGA.Category.Install_driver_OGH,
                            StartupSanityCheckGA.Action.InstallDriverRequireDialog_Click,
                            GaEventLabel);

                        CloseButtonEnable = false;
#pragma warning disable CS4014
                        Task.Run(async () =>
                        {
                            await ProcessOmenDriverInstallAsync();
                        });
#pragma warning restore CS4014
                    }
                }
                else
                {
                    StartupSanityCheckGA.TrackEvent(
                        StartupSanityCheckGA.Category.Install_driver_OGH,
                        StartupSanityCheckGA.Action.LinkClick,
                        GaEventLabel);
                    // UseShellExecute lets the operating system open the URL with its default
                    // handler.
                    Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                }
            }
            else if (url.Contains(@"C:\Windows\System32\services.msc"))
            {
                StartupSanityCheckGA.TrackEvent(
                        StartupSanityCheckGA.Category.Install_driver_OGH,
                        StartupSanityCheckGA.Action.Services_Clicked,
                        GaEventLabel);
                // The console is opened by its file path through the shell, which picks the
                // program registered for .msc files.
                Process process = new Process
                {
                    StartInfo = { FileName = @"C:\Windows\System32\services.msc", UseShellExecute = true }
                };
                process.Start();
            }
        }

        /// <summary>
        /// The localized Close text or any casing of "close" closes the main window. OK and
        /// "XTUNotSupport" both mark the module done and publish EntireRegionModuleDoneEvent;
        /// "XTUNotSupport" also navigates to a tuning page.
        /// </summary>
        private void OnCloseClick(string obj)
        {
            if (obj == Properties.Resources.Text_Close || obj.ToLower() == "close")
            {
                this.LogInfo($"OnCloseClick(), action = close, DontShowAgain = {DontShowAgain}");
                Application.Current.MainWindow.Close();
            }
            else if (obj == Properties.Resources.Text_OK)
            {
                StartupSanityCheckGA.TrackEvent(
                            StartupSanityCheckGA.Category.Install_driver_OGH,
                            StartupSanityCheckGA.Action.RebootAfterDriverInstall,
                            GaEventLabel);
                this.LogInfo($"OnCloseClick(), action = OK, DontShowAgain = {DontShowAgain}");
                IsDone = true;
                // Publishing this event tells listeners outside this view model that the module
                // has finished.
                OmenPubSubEventBase<EntireRegionModuleDoneEvent>.Instance.Publish();
            }
            else if(obj.Equals("XTUNotSupport"))
            {
                StartupSanityCheckGA.TrackEvent(
                            StartupSanityCheckGA.Category.Install_driver_OGH,
                            StartupSanityCheckGA.Action.RebootAfterDriverInstall,
                            GaEventLabel);
                this.LogInfo($"OnCloseClick(), action = XTUNotSupport, DontShowAgain = {DontShowAgain}");
                IsDone = true;
                OmenPubSubEventBase<EntireRegionModuleDoneEvent>.Instance.Publish();
                // Performance-tuning protection takes precedence: a platform with both it and
                // overclocking control is sent to the AutoUnderVoltageControl page.
                if (!_isIntelXTUSupport)
                {
                    // FirstOrDefault gives a default record with a null PlugAbleFeatures when no
                    // entry matches this system ID, so the list is checked for null first.
                    var supportedSSID = DeviceModel.OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID.Equals(DeviceModel.ThisSystemID));
                    if (DeviceModel.OmenPlatform.Feature.Contains(DeviceEnums.DeviceFeature.IntelPerformanceTuningProtection.ToString()) ||
                        (supportedSSID.PlugAbleFeatures != null && supportedSSID.PlugAbleFeatures.Contains(DeviceEnums.DeviceFeature.IntelPerformanceTuningProtection.ToString())))
                    {
                        // The same key is published both to navigate to the second-level feature
                        // and to expand its top-level menu.
                        Mediator.EventAggregator.GetEvent<SecondLevelFeatureNavigatedEvent>().Publish("AutoUnderVoltageControl");
                        Mediator.EventAggregator.GetEvent<ExpandTopLevelMenuEvent>().Publish("AutoUnderVoltageControl");
                    }
                    else
                    {
                        Mediator.EventAggregator.GetEvent<SecondLevelFeatureNavigatedEvent>().Publish("OverclockingControl");
                        Mediator.EventAggregator.GetEvent<ExpandTopLevelMenuEvent>().Publish("OverclockingControl");
                    }
                }
            }
        }

        /// <summary>
        /// Publishes the feedback event and tracks the click with the category and label from the
        /// most recent TrackGaData call.
        /// </summary>
        private void OnFeedbackClick(object obj)
        {
            OmenPubSubEventBase<FeedbackClickEvent>.Instance.Publish();
            StartupSanityCheckGA.TrackEvent(GaEventCategory, StartupSanityCheckGA.Action.Feedback_Clicked, GaEventLabel);
        }

        #region Error Message
        private Visibility _errorMessageVisibility = Visibility.Collapsed;
        public Visibility ErrorMsgVisibility
        {
            get { return _errorMessageVisibility; }
            set { SetProperty(ref _errorMessageVisibility, value); }
        }

        private DelegateCommand<string> _errorMessageButtonCommand;
        public DelegateCommand<string> ErrorMsgButtonCommand
        {
            get { return _errorMessageButtonCommand ?? (_errorMessageButtonCommand = new DelegateCommand<string>(OnErrorMessageButtonClick)); }
        }

        /// <summary>
        /// Only hides the error message; the download state and support link stay as they were.
        /// </summary>
        private void OnErrorMessageButtonClick(string obj)
        {
            ErrorMsgVisibility = Visibility.Collapsed;
        }
        #endregion

        private DelegateCommand<object> _weblinkDownloadCommand;
        public DelegateCommand<object> WebDownloadCommand
        {
            get { return _weblinkDownloadCommand ?? (_weblinkDownloadCommand = new DelegateCommand<object>(OnWeblinkDownloadClick)); }
        }

        /// <summary>
        /// Like the general branch of OnHyperlinkClick, but with no analytics and no special links.
        /// Anything that is not a well-formed absolute URI, including null, is ignored.
        /// </summary>
        private void OnWeblinkDownloadClick(object obj)
        {
            string url = string.Empty;
            if (obj is Uri)
            {
                url = (obj as Uri).AbsoluteUri;
            }
            else
            {
                url = obj as string;
            }

            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                return;
            }

            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        #region Driver Download & Install
        /// <summary>
        /// Name of the remote config file, also used for its local copy in the download folder.
        /// </summary>
        private const string ConfigFileName = @"OmenDriverSoftpaqConfig.json";
        /// <summary>
        /// Name of the embedded JSON resource that GetDefaultConfig reads when the remote config
        /// cannot be obtained.
        /// </summary>
        public const string OmenDriverSoftpaqJSON = @"IXVEVO.Omen.Core.Model.DataStructure.JSON.OmenDriverSoftpaqConfigSrc.json";

        /// <summary>
        /// The getter checks whether the flag exists. The setter ignores the assigned value and
        /// always writes the RunOnce flag, so any assignment records a pending reboot.
        /// </summary>
        private bool RebootLater
        {
            get => SanityCheckRestartRequiredHelper.CheckRebootRegExist("OghServiceInstallRebootLater");
            set => SanityCheckRestartRequiredHelper.WriteFlagtoRunOnce("OghServiceInstallRebootLater");
        }

        /// <summary>
        /// State shared by the whole install chain: config download, request building, hash check
        /// and installer launch. It is reset to null at the start of each install.
        /// </summary>
        private SoftpaqDownloadSetting downloadSetting = null;

        /// <summary>
        /// A folder under the user's temp path that is created on each read if missing, so callers
        /// can write into it without checking.
        /// </summary>
        private string DriverSoftpaqDownloadFolder
        {
            get
            {
                var temporaryFolderName = "HpOmen";

                var path = Path.Combine(Path.GetTempPath(), temporaryFolderName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                return path;
            }
        }

        /// <summary>
        /// Root of the system drive, with its trailing separator; for example "C:\". This is why
        /// the installer paths append "windows\\temp\\" directly.
        /// </summary>
        private readonly string _systemDrive = Path.GetPathRoot(Environment.SystemDirectory);
        
        /// <summary>
        /// Progress runs from 1 to 60 while downloading, 60 to 99 while the installer runs, and 100
        /// once it has exited.
        /// </summary>
        private int _driverSoftpaqProgress;
        public int SoftpaqProgress
        {
            get { return _driverSoftpaqProgress; }
            set { SetProperty(ref _driverSoftpaqProgress, value); }
        }

        /// <summary>
        /// Starts Hidden rather than Collapsed, so the progress area keeps its layout space until
        /// an install begins.
        /// </summary>
        private Visibility _driverSoftpaqProgressVisibility = Visibility.Hidden;
        public Visibility SoftpaqProgressVisibility
        {
            get { return _driverSoftpaqProgressVisibility; }
            set { SetProperty(ref _driverSoftpaqProgressVisibility, value); }
        }

        private string _softpaqStage = Core.UI.Common.Properties.Resources.Text_Downloading;
        public string SoftpaqStage
        {
            get { return _softpaqStage; }
            set { SetProperty(ref _softpaqStage, value); }
        }

        /// <summary>
        /// Created at the start of an install and disposed at the end of
        /// ProcessOmenDriverSoftpaqAsync.
        /// </summary>
        private WaitCursor _waitCursor;

        /// <summary>
        /// Steps run in order: reset the shared config and the progress, show the wait cursor and
        /// progress, get a config (remote or embedded), then download and install the softpaq with
        /// it.
        /// </summary>
        private async Task ProcessOmenDriverInstallAsync()
        {
            downloadSetting = null;
            SoftpaqProgress = 1;
            _waitCursor = new WaitCursor();
            SoftpaqStage = Core.UI.Common.Properties.Resources.Text_Downloading;
            SoftpaqProgressVisibility = Visibility.Visible;

            // 1. Download Driver Config
            if (!await DownloadOmenDriverConfig())
            {
                // With no usable remote config, the embedded resource provides the softpaq name,
                // URL and hash.
                downloadSetting = GetDefaultConfig();
            }

            // 2. Download SoftPaq
            await ProcessOmenDriverSoftpaqAsync();
                   
        }

        /// <summary>
        /// Deletes any earlier copy first, so the File.Exists check afterwards reflects only this
        /// download. Returns true when decryption yields a setting. Any exception is logged and
        /// leaves the result false, which makes the caller fall back to the embedded config.
        /// </summary>
        public async Task<bool> DownloadOmenDriverConfig()
        {
            var result = false;

            var request = new DownloadRequestBuilder(
                   Path.Combine("https://cdn.vendor.example/SDK_DownloadCfg/", ConfigFileName),
                   Path.Combine(DriverSoftpaqDownloadFolder, ConfigFileName),
                   null);
            {
                try
                {
                    if (File.Exists(request.FilePath))
                    {
                        File.Delete(request.FilePath);
                    }
                    using (var httpClient = new HttpClientHelper(request.RequestUri, request.FilePath, false))
                    {
                        // Download progress of the config is only written to the console; the
                        // bound SoftpaqProgress is not touched here.
                        httpClient.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                        {
                            Console.WriteLine($"{progressPercentage}% ({totalBytesDownloaded}/{totalFileSize})");
                        };
                        await httpClient.StartDownload();
                    }

                    if (File.Exists(request.FilePath))
                    {
                        downloadSetting = SoftpaqDownloadSetting.Decrypt(request.FilePath);
                        result = !downloadSetting.Equals(null);
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($@"{ToString()} (Download Omen Driver Config) : {ex.Message}");
                }
            }

            return result;
        }

        /// <summary>
        /// Downloads the softpaq and runs it when the hash matches. Otherwise it shows a
        /// manual-download error when online, or a network message when offline. The wait cursor is
        /// disposed and the close button re-enabled on every path, including exceptions.
        /// </summary>
        private async Task ProcessOmenDriverSoftpaqAsync()
        {
            CloseButtonEnable = false;

            try
            {
                var request = MakeDownloadRequest();
                // Removing any old file makes File.Exists after the BITS attempt a reliable test
                // of whether BITS produced the file.
                RemoveExistedSoftpaq(request);

                await SoftpaqDownloadHelper.DownloadByBits(request, progress =>
                {
                    // Maps download progress into the 1–60 band: 0 gives 1 and 100 gives round(59)
                    // + 1 = 60.
                    SoftpaqProgress = (int)Math.Round(progress * 0.59) + 1;
                });

                // Only when BITS left no file is a second download tried over HTTP, with the same
                // progress mapping.
                if (!File.Exists(request.FilePath))
                {
                    await SoftpaqDownloadHelper.DownloadByHttpClient(request, progress =>
                    {
                        SoftpaqProgress = (int)Math.Round(progress * 0.59) + 1;
                    });
                }

                // The file is only run when its SHA-256 equals the hash from the config, so a
                // partial or altered download is never executed.
                if (File.Exists(request.FilePath) && downloadSetting.Hash == HashUtilities.GenerateSha256(request.FilePath))
                {
                    ExecuteSoftpaq();
                }
                else if(Networking.IsInternetAvailable)
                {
                    // Online but unverified: the error message shows together with the softpaq's
                    // direct link so the user can download it manually.
                    HeaderItem = _warningHeaderItem;
                    ErrorMsgVisibility = Visibility.Visible;
                    SupportLinkVisibility = Visibility.Visible;
                    SupportLink = downloadSetting.FileFullPath;
                }
                else
                {
                    HeaderItem = _warningHeaderItem;
                    // Offline: only the network message is shown; OnNetworkMsgButtonClick hides it
                    // and the progress bar.
                    NetworkMsgVisibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                this.LogError($@"ProcessDriverSoftpaq : {ex.Message}");
                HeaderItem = _warningHeaderItem;
                ErrorMsgVisibility = Visibility.Visible;
                SupportLinkVisibility = Visibility.Visible;
                SupportLink = downloadSetting.FileFullPath;
            }

            // ExecuteSoftpaq runs synchronously inside the try block, so the button is re-enabled
            // only after the installer has exited or failed.
            _waitCursor?.Dispose();
            CloseButtonEnable = true;
        }

        private void RemoveExistedSoftpaq(DownloadRequestBuilder request)
        {
            if (File.Exists(request.FilePath))
            {
                File.Delete(request.FilePath);
            }
        }

        private DownloadRequestBuilder MakeDownloadRequest()
        {
            var builder = new DownloadRequestBuilder(
                   downloadSetting?.FileFullPath,
                   Path.Combine(DriverSoftpaqDownloadFolder, downloadSetting?.Softpaq ?? string.Empty),
                   downloadSetting?.Hash);
            {
                return builder;
            }
        }

        /// <summary>
        /// Creates the extraction folder under the system temp directory, named after the softpaq
        /// without ".exe", and places the noui and noreboot flag files in it. ExecuteSoftpaq passes
        /// the same folder in its /f argument. For example, "spX.exe" gives "C:\windows\temp\spX".
        /// </summary>
        private void PrepareSoftpaqEnvironment()
        {
            string fileName = downloadSetting.Softpaq.Replace(".exe", "");
            string downloadPath = _systemDrive + "windows\\temp\\" + fileName;

            string noUiPath = downloadPath + "\\noui.flg";
            string noRebootPath = downloadPath + "\\noreboot.flg";
            if (!Directory.Exists(downloadPath))
            {
                Directory.CreateDirectory(downloadPath);
            }
            if (!File.Exists(noUiPath))
            {
                File.Create(noUiPath);
            }
            if (!File.Exists(noRebootPath))
            {
                File.Create(noRebootPath);
            }

        }

        /// <summary>
        /// When the default information cannot be retrieved from the server, 
        /// the resource file is used instead.
        /// </summary>
        private SoftpaqDownloadSetting GetDefaultConfig()
        {
            // Reads the embedded JSON completely and converts it to a setting; the stream is
            // disposed when the block exits.
            using (Stream stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(OmenDriverSoftpaqJSON))
            {
                StreamReader streamReader = new StreamReader(stream);
                return SoftpaqDownloadSetting.Convert(streamReader.ReadToEnd());
            }
        }

        /// <summary>
        /// Runs the downloaded softpaq and blocks this thread until the installer exits, moving the
        /// progress forward once a second. The outcome is then handed to the UI thread: success
        /// records a pending reboot and shows the restart prompt, and failure re-enables the close
        /// button.
        /// </summary>
        private void ExecuteSoftpaq()
        {
            bool isConfirmed = false;
            bool waitForProcess = true;
            try
            {
                SoftpaqStage = Core.UI.Common.Properties.Resources.Text_Installing;
                PrepareSoftpaqEnvironment();

                Process process = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                var fileName = downloadSetting.Softpaq.ToLower().Replace(".exe", "");

                startInfo.UseShellExecute = true;
                startInfo.FileName = Path.Combine(DriverSoftpaqDownloadFolder, downloadSetting.Softpaq);
                // /s and /f point the installer at the folder that PrepareSoftpaqEnvironment
                // prepared, including its flag files.
                startInfo.Arguments = "/s /f " + _systemDrive + "windows\\temp\\" + fileName;
                startInfo.WindowStyle = ProcessWindowStyle.Normal;

                // Without EnableRaisingEvents, Exited would never fire and the wait loop below
                // would not end.
                process.EnableRaisingEvents = true;
                process.StartInfo = startInfo;
                process.Exited += (s, e) =>
                {
                    waitForProcess = false;
                };
                process.Start();

                // Progress is 60 + round(0.4 × tick), capped at 99. Ticks 0 and 1 give 60, tick 2
                // gives 61, and tick 98 reaches 99, after which it stays at 99 until the installer
                // exits.
                int times = 0;
                while (waitForProcess)
                {
                    double advance = (Math.Round(times++ * 0.4) + 60);
                    SoftpaqProgress = (int)(advance > 99 ? 99 : advance);
                    Thread.Sleep(1000);
                }

                SoftpaqProgress = 100;
                // The pause leaves 100% visible for two seconds before the restart prompt appears.
                Thread.Sleep(2000);
                isConfirmed = true;
            }
            catch (Exception ex)
            {
                this.LogError("ExecuteSoftpaq " + ex.Message);
                SoftpaqProgressVisibility = Visibility.Hidden;
                isConfirmed = false;
            }
            // The result is applied through the dispatcher because this method runs on the
            // background install task.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (isConfirmed)
                {
                    TrackGaData(StartupSanityCheckGA.ScreenView.RemindRestartBackground_After_Driver_Installed, StartupSanityCheckGA.Category.Install_driver_OGH, StartupSanityCheckGA.Label.Close_OGH_after_driver_install);
                    // The flag written here is what StartValidation and OnNavigatedTo read to show
                    // the reboot reminder.
                    RebootLater = true;
                    RestartVisibility = Visibility.Visible;
                }
                else
                {
                    CloseButtonEnable = true;
                }
            }));
        }
        #endregion Driver Download & Install

        #region Restart
        private Visibility _restartVisibility = Visibility.Collapsed;
        public Visibility RestartVisibility
        {
            get { return _restartVisibility; }
            set { SetProperty(ref _restartVisibility, value); }
        }

        /// <summary>
        /// RebootWarning1 is the default; StartValidation and OnNavigatedTo switch to
        /// RebootWarning2 when the reboot-later option is hidden.
        /// </summary>
        private string _restartString = Properties.Resources.Text_RebootWarning1;
        public string RestartString
        {
            get { return _restartString; }
            set { SetProperty(ref _restartString, value); }
        }

        private Visibility _restartLaterVisibility;
        public Visibility RestartLaterVisibility
        {
            get { return _restartLaterVisibility; }
            set { SetProperty(ref _restartLaterVisibility, value); }
        }

        private DelegateCommand<string> _restartButtonCommand;
        public DelegateCommand<string> RestartButtonCommand
        {
            get { return _restartButtonCommand ?? (_restartButtonCommand = new DelegateCommand<string>(OnRestartButtonClick)); }
        }

        /// <summary>
        /// "rebootLater" only closes the main window and leaves the pending-reboot flag in place.
        /// Any other parameter restarts at once: /r /t 0 asks for an immediate restart and /d
        /// supplies the shutdown reason.
        /// </summary>
        private void OnRestartButtonClick(string obj)
        {
            if (obj == "rebootLater")
            {
                StartupSanityCheckGA.TrackEvent(StartupSanityCheckGA.Category.Remind_restart,
                    StartupSanityCheckGA.Action.RebootLater_Clicked, StartupSanityCheckGA.Label.Close_OGH_after_driver_install);
                this.LogInfo($"OnRestartButtonClick(), action = rebootLater, Close OGH");
                Application.Current.MainWindow.Close();
            }
            else
            {
                StartupSanityCheckGA.TrackEvent(StartupSanityCheckGA.Category.Remind_restart,
                    StartupSanityCheckGA.Action.RebootNow_Clicked, StartupSanityCheckGA.Label.Close_OGH_after_driver_install);
                Process.Start("shutdown", "/r /t 0 /d p:4:1");
            }
        }
        #endregion

        #region Network Message
        private Visibility _networkMsgVisibility= Visibility.Collapsed;
        public Visibility NetworkMsgVisibility
        {
            get { return _networkMsgVisibility; }
            set { SetProperty(ref _networkMsgVisibility, value); }
        }

        private DelegateCommand<string> _networkMsgButtonCommand;
        public DelegateCommand<string> NetworkMsgButtonCommand
        {
            get { return _networkMsgButtonCommand ?? (_networkMsgButtonCommand = new DelegateCommand<string>(OnNetworkMsgButtonClick)); }
        }

        /// <summary>
        /// Dismissing the network message also hides the progress bar, leaving no install UI on
        /// screen.
        /// </summary>
        private void OnNetworkMsgButtonClick(string obj)
        {
            SoftpaqProgressVisibility = Visibility.Collapsed;
            NetworkMsgVisibility = Visibility.Collapsed;
        }
        #endregion
        #region INavigationAware        
        /// <summary>
        /// False tells Prism to remove this view from its region when it is deactivated.
        /// </summary>
        public bool KeepAlive
        {
#pragma warning disable S3875
            get { return false; }
#pragma warning restore S3875
        }

        /// <summary>
        /// Always true, so Prism reuses an existing instance for any navigation request to this
        /// view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext) { }

        /// <summary>
        /// When a reboot is pending, the panel is forced visible with the info header. If
        /// validation had already finished, the user also gets a reboot-later choice with the first
        /// warning; otherwise only the second warning shows and the screen view is tracked again.
        /// For example, when the constructor ran with the flag set, IsDone is still false here, so
        /// the second branch runs.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (RebootLater)
            {
                HeaderItem = _infoHeaderItem;
                RestartVisibility = Visibility.Visible;
                if (IsDone)
                {
                    RestartLaterVisibility = Visibility.Visible;
                    RestartString = Properties.Resources.Text_RebootWarning1;

                }
                else
                {
                    RestartLaterVisibility = Visibility.Collapsed;
                    RestartString = Properties.Resources.Text_RebootWarning2;

                    TrackGaData(StartupSanityCheckGA.ScreenView.View_Remind_to_reboot_after_driver_install, StartupSanityCheckGA.Category.Install_driver_OGH, StartupSanityCheckGA.Label.Close_OGH_after_driver_install);

                }
                IsDone = false;
            }
        }
        #endregion
        #region Google Analytics
        public StartupSanityCheckGA.ScreenView GaEventScreenView { get; set; }
        public StartupSanityCheckGA.Category GaEventCategory { get; set; }
        public StartupSanityCheckGA.Action GaEventAction { get; set; }
        public StartupSanityCheckGA.Label GaEventLabel { get; set; }

        /// <summary>
        /// Sends the screen-view hit at once and stores the screen, category and label so that
        /// later click events report the same context; GaEventAction is never set here.
        /// </summary>
        public void TrackGaData(StartupSanityCheckGA.ScreenView screenView,
                                        StartupSanityCheckGA.Category category,
                                            StartupSanityCheckGA.Label label)
        {
            StartupSanityCheckGA.TrackScreenViewHit(screenView);
            GaEventScreenView = screenView;
            GaEventCategory = category;
            GaEventLabel = label;
        }
        #endregion Google Analytics
    }
}
