/*
 * Downloads and installs an LCD SDK softpaq when a clicked link contains the launcher name, and
 * opens other well-formed absolute links in the shell. OnHyperlinkClick checks connectivity and
 * calls UpdateLCDDisplaySDK. On a worker task, that loads a SoftpaqDownloadSetting from a remote
 * config, or from an embedded JSON resource if that fails. ProcessOmenSdkSoftpaq then downloads
 * the package by BITS with an HttpClient fallback and checks its SHA-256 hash. ExecuteSoftpaq
 * prepares flag files, runs the installer and polls until it exits. The fields _isProcessing,
 * _installResult, Setting and _cursor carry state across these steps, and on success the whole
 * window navigates to ValidationControl.
 */
using IXVEVO.Omen.Core.Common;
using System.Windows;
using System;
using System.Threading.Tasks;
using Prism;
using Prism.Regions;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.Common.Structs;
using Prism.Events;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using System.Diagnostics;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Updater;
using IXVEVO.Omen.Core.UI.Common;
using System.Windows.Controls;

namespace IXVEVO.Omen.LCDDisplayModule.ViewModels
{
    public class LCDSanityCheckViewModel : StartupSanityCheckControlViewModel, INavigationAware, IActiveAware, IOmenWindowEventAware
    {
        /// <summary>
        /// A new cursor is created at the start of each install run, and the run's end and error
        /// paths dispose it.
        /// </summary>
        private WaitCursor _cursor;
        /// <summary>
        /// This flag stops OnHyperlinkClick from starting a second install while one runs. It is
        /// cleared when a run ends, fails, or finds no network.
        /// </summary>
        private bool _isProcessing;
        /// <summary>
        /// The hash check sets this first, then ExecuteSoftpaq overwrites it with the installer
        /// outcome. UpdateLCDDisplaySDK reads the final value to decide whether to navigate on.
        /// </summary>
        private bool _installResult;

        /// <summary>
        /// Embedded resource name read by GetDefaultConfig when the remote config cannot be fetched
        /// or comes back as a default value.
        /// </summary>
        public const string OMEN_LCD_DISPLAY_SDK_SOFTPAQ_JSON = "IXVEVO.Omen.Core.Model.DataStructure.JSON.OmenLCDDisplaySDKSoftpaqConfigSrc.json";

        /// <summary>
        /// Used both as the remote config name and as the local file name in the download folder.
        /// </summary>
        private string _lcdSettingFileName = "OmenLCDSdkSoftpaqConfig.json";
        private SoftpaqDownloadSetting Setting { get; set; }
        public string LCDSettingFileName { get => _lcdSettingFileName; set => _lcdSettingFileName = value; }
        /// <summary>
        /// Picks the support link after a failure. Below 1 it shows the package's own download
        /// address; otherwise it shows a support page built from the softpaq name. ExecuteSoftpaq
        /// resets it to 0 on success.
        /// </summary>
        private int RetryCount { get; set; } = 0;

        /// <summary>
        /// Root of the system drive, e.g. "C:\" when the system directory is C:\Windows\System32.
        /// The swsetup folders are built under it.
        /// </summary>
        private readonly string _root = System.IO.Path.GetPathRoot(Environment.SystemDirectory);
        private readonly IRegionManager _regionManager;
        private readonly Core.Common.PipeUtility.PipeClientV3 _pipeClientOIM = new Core.Common.PipeUtility.PipeClientV3("IXVEVO.Omen.OmenInstallMonitor" + Process.GetCurrentProcess().SessionId, null, false);
        /// <summary>
        /// Initializes a new instance of the <see cref="LCDSanityCheckViewModel"/> class.
        /// </summary>
        public LCDSanityCheckViewModel() : base()
        {
            // Support links start visible, the main control starts hidden, and the restart
            // dialog's menu is turned off.
            SupportLinkVisibility = Visibility.Visible;
            ContactSupportVisibility = Visibility.Visible;
            ControlVisibility = Visibility.Collapsed;
            ServiceStopNotifierVisibility = Visibility.Collapsed;
            RestartConfirmVM.DialogContent.MenuVisibility = false;
        }


        public LCDSanityCheckViewModel(IRegionManager regionManager) : this()
        {
            // With the parameterless constructor alone, _regionManager stays null, and ShowBlockUI
            // then skips its navigation.
            _regionManager = regionManager;
        }

        public override void OnHyperlinkClick(object obj)
        {
            var evenSource = OMENEventSource.Log;
            // Accepts either a Uri, using its absolute form, or a string. Any other argument type
            // gives null.
            string uriToLaunch = obj is Uri uri ? uri.AbsoluteUri : obj as string;
            // Links naming the launcher start the install instead of being opened.
            if (uriToLaunch.Contains(LCDDisplayUtility.LAUNCHER_NAME))
            {
                evenSource.Info($"{this} (LCDSanityCheckViewModel OnHyperlinkClick) in Link contains exe and _isProcessing = {_isProcessing} ");
                // A click during a running install is ignored, though both log lines are still
                // written.
                if (!_isProcessing)
                {
                    _isProcessing = true;
                    // When offline, the network message is shown and the guard is released at
                    // once, so the user can click again later.
                    if (!Networking.IsInternetAvailable)
                    {
                        NetworkMsgVisibility = Visibility.Visible;
                        _cursor?.Dispose();
                        _isProcessing = false;
                    }
                    else
                    {
                        // Returns at once; the work runs on a thread-pool task, and _isProcessing
                        // stays true until ProcessOmenSdkSoftpaq finishes.
                        UpdateLCDDisplaySDK();
                    }
                }
                evenSource.Info($"{this} (LCDSanityCheckViewModel OnHyperlinkClick) out Link contains exe and _isProcessing = {_isProcessing} ");
            }
            else if (Uri.IsWellFormedUriString(uriToLaunch, UriKind.Absolute))
            {
                evenSource.Info($"{this}" + " (LCDSanityCheckViewModel OnHyperlinkClick) process link in");
                // Shell execute hands the address to the system's default handler. Relative or
                // malformed strings fall through both branches and are ignored.
                Process.Start(new ProcessStartInfo(uriToLaunch) { UseShellExecute = true });
                evenSource.Info($"{this}" + " (LCDSanityCheckViewModel OnHyperlinkClick) process link out");
            }
        }

        private void UpdateLCDDisplaySDK()
        {
            // This runs off the UI thread, so the navigation after a successful install is
            // marshalled back through the dispatcher.
            Task.Run(async () =>
            {
                try
                {
                    await ProcessLCDDisplaySDKInstallonAsync();

                    // True only when the package hash matched and the installer exited with code
                    // 0.
                    if (_installResult)
                    {
                        // Writes a run-once flag before leaving the page for ValidationControl in
                        // the whole-window region.
                        SanityCheckRestartRequiredHelper.WriteFlagtoRunOnce("OghServiceInstallRebootLater");
                        Application.Current?.Dispatcher.BeginInvoke(new Action(() => { _regionManager.RequestNavigate("EntireRegion", "ValidationControl"); }));
                    }
                }
                catch (Exception ex)
                {
                    // ProcessOmenSdkSoftpaq catches its own errors, so this mainly covers the
                    // steps around it, such as loading the default config. It shows the error and
                    // offers the package address as the support link.
                    OMENEventSource.Log.Error($"{this}" + " (LCDSanityCheckViewModel UpdateOmenBroadcast) : " + ex.Message);
                    _cursor?.Dispose();
                    _isProcessing = false;

                    ErrorMsgVisibility = Visibility.Visible;
                    SupportLinkVisibility = Visibility.Visible;
                    SupportLink = Setting.FileFullPath;

                    if (string.IsNullOrEmpty(Setting.FileFullPath))
                    {
                        OMENEventSource.Log.Error($"{this}" + " (LCDSanityCheckViewModel UpdateOmenBroadcast) FileFullPath = IsNullOrEmpty");
                    }
                }
            });
        }

        /// <summary>
        /// Uses the whole-window region to show BlockUIControl. SoftpaqProgress is passed as 1 when
        /// showing and 100 when releasing, and the call is dispatched to the UI thread.
        /// </summary>
        private void ShowBlockUI(bool show)
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                var para = new NavigationParameters();
                para.Add("SoftpaqProgress", show ? 1 : 100);
                _regionManager?.RequestNavigate("EntireRegion", "BlockUIControl", para);
            }));
        }

        private async Task ProcessLCDDisplaySDKInstallonAsync()
        {
            _cursor = new WaitCursor();

            // Cleared so a setting from an earlier run is never reused if loading fails.
            Setting = null;
            SoftpaqProgress = 1;
            SoftpaqStage = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Downloading;
            SoftpaqProgressVisibility = Visibility.Visible;
            ShowBlockUI(true);


            // The remote config comes first; the embedded JSON is used when the download throws or
            // yields a default value.
            if (!await DownloadOmenSdkConfig())
            {
                Setting = GetDefaultConfig();
            }

            SoftpaqStage = $"{IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_CommonSDK} {IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Downloading}";
            // Setting is non-null from here on, unless GetDefaultConfig threw, in which case the
            // outer catch handles it.
            await ProcessOmenSdkSoftpaq();
        }

        public override async Task ProcessOmenSdkSoftpaq()
        {
            _isProcessing = true;
            try
            {


                // The download target is the softpaq file name inside the download folder,
                // verified against Setting.Hash.
                var request = new Core.Common.Utilities.DownloadRequestBuilder(Setting.FileFullPath, System.IO.Path.Combine(OmenSdkSoftpaqDownloadFolderPath, Setting.Softpaq), Setting.Hash);
                // For progress from 0 to 1, this maps onto 1 to 80, leaving 80 to 100 for the
                // install phase. For example, 0.5 gives round(39.5) + 1 = 41.
                var handler = new Action<double>(progress => { SoftpaqProgress = (int)Math.Round(progress * 0.79) + 1; });
                // A file already present with a matching hash skips the download entirely.
                var downloadHsaSucceed = Setting.Hash == HashUtilities.GenerateSha256(request.FilePath) && System.IO.File.Exists(request.FilePath);

                if (!downloadHsaSucceed)
                {
#pragma warning disable CA1416
                    // A file with a wrong hash is removed so the new download does not build on
                    // it.
                    if (System.IO.File.Exists(request.FilePath)) System.IO.File.Delete(request.FilePath);
#pragma warning restore CA1416

                    OMENEventSource.Log.Info($"{this}" + " (LCDSanityCheckViewModel ProcessOmenSdkSoftpaq) DownloadByBits Start download");
#pragma warning disable CA1416
                    await SoftpaqDownloadHelper.DownloadByBits(request, handler);

                    // If BITS produced no file, the download is repeated with HttpClient.
                    if (System.IO.File.Exists(request.FilePath) == false)
                    {
                        OMENEventSource.Log.Info($"{this}" + " (LCDSanityCheckViewModel ProcessOmenSdkSoftpaq) DownloadByHttpClient Start download");
                        await SoftpaqDownloadHelper.DownloadByHttpClient(request, handler);
                    }
                    OMENEventSource.Log.Info($"{this}" + " (LCDSanityCheckViewModel ProcessOmenSdkSoftpaq) done download");
#pragma warning restore CA1416

                    // Both download paths are judged by the same hash test as the cached file.
                    downloadHsaSucceed = Setting.Hash == HashUtilities.GenerateSha256(request.FilePath) && System.IO.File.Exists(request.FilePath);
                }
                // Recorded now so a failed download counts as failure. On success, ExecuteSoftpaq
                // replaces it with the installer result.
                _installResult = downloadHsaSucceed;

                if (downloadHsaSucceed)
                {
                    OMENEventSource.Log.Info($"{this}" + " (LCDSanityCheckViewModel ProcessOmenSdkSoftpaq) Start ExecuteSoftpaq");
                    ExecuteSoftpaq();
                    OMENEventSource.Log.Info($"{this}" + " (LCDSanityCheckViewModel ProcessOmenSdkSoftpaq) Done ExecuteSoftpaq");

                }
                else
                {
                    OMENEventSource.Log.Info($"{this}" + " (LCDSanityCheckViewModel ProcessOmenSdkSoftpaq) Download fail");
                    // Offline shows the network message; online shows the error and a support link
                    // chosen by RetryCount.
                    if (!Networking.IsInternetAvailable)
                    {
                        NetworkMsgVisibility = Visibility.Visible;
                    }
                    else
                    {
                        OMENEventSource.Log.Info($"{this}" + $" (LCDSanityCheckViewModel ProcessOmenSdkSoftpaq) setting.Hash: {Setting.Hash}");
                        ErrorMsgVisibility = Visibility.Visible;
                        SupportLinkVisibility = Visibility.Visible;

                        if (RetryCount < 1)
                            SupportLink = Setting.FileFullPath;
                        else
                            SupportLink = "https://support-docs.example/LCDDisplay/" + Setting.Softpaq;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LCDSanityCheckViewModel ProcessOmenSdkSoftpaq : {ex}");

                ErrorMsgVisibility = Visibility.Visible;
                SupportLinkVisibility = Visibility.Visible;

                if (RetryCount < 1)
                    SupportLink = Setting.FileFullPath;
                else
                    SupportLink = "https://support-docs.example/LCDDisplay/" + Setting.Softpaq;
            }

            // Reached after success, failure or a caught exception. It releases the block UI, the
            // cursor and the click guard.
            ShowBlockUI(false);
            _cursor?.Dispose();
            _isProcessing = false;
        }

        /// <summary>
        /// Runs synchronously on the caller's worker thread. It starts the installer through the
        /// shell, blocks while polling every 500 ms until Exited fires, and treats exit code 0 as
        /// success. Any exception counts as failure.
        /// </summary>
        public override void ExecuteSoftpaq()
        {
            bool isConfirmed = false;
            bool waitForProcess = true;
            try
            {
                SoftpaqStage = $"{IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_CommonSDK} {IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Installing}";

                PrepareSoftpaqEnvironment();

                var proc = new Process();
                var psi = new ProcessStartInfo();
                // This is the lower-case softpaq name without ".exe", used as the extraction
                // folder under swsetup.
                var softpaqName = Setting?.Softpaq.ToLower().Replace(".exe", ""); ;

                psi.UseShellExecute = true;
                psi.FileName = System.IO.Path.Combine(OmenSdkSoftpaqDownloadFolderPath, Setting?.Softpaq);
                // For a softpaq "sp1.exe" on drive C:, this builds the arguments "/s /f
                // C:\swsetup\sp1".
                psi.Arguments = "/s /f " + _root + "swsetup\\" + softpaqName;
                psi.WindowStyle = ProcessWindowStyle.Normal;
                proc.EnableRaisingEvents = true;
                proc.StartInfo = psi;
                // Exited clears the flag polled below. It fires only because EnableRaisingEvents
                // is set.
                proc.Exited += new EventHandler((s, e) => { waitForProcess = false; });
                OMENEventSource.Log.Info("LCDSanityCheckViewModel ExecuteSoftpaq() show UAC Start, softpaqName: " + softpaqName);

#pragma warning disable CA1416
                proc.Start();

#pragma warning restore CA1416

                OMENEventSource.Log.Info("LCDSanityCheckViewModel ExecuteSoftpaq() show UAC End");


                int count = 0;
                while (waitForProcess)
                {
                    // The bar creeps up from 80. For example, count 3 gives round(0.6) + 80 = 81.
                    // It reaches 99 at count 93, about 46 s in, and the cap keeps it there.
                    double temp = Math.Round(count++ * 0.2) + 80;
                    SoftpaqProgress = (int)(temp > 99 ? 99 : temp);
                    System.Threading.Thread.Sleep(500);
                }

                SoftpaqProgress = 100;
                // Shows 100 for 2 s before the exit code is read.
                System.Threading.Thread.Sleep(2000);

                if (proc.ExitCode == 0)
                {
                    isConfirmed = true;
                }
                OMENEventSource.Log.Info("LCDSanityCheckViewModel ExecuteSoftpaq ExitCode: " + proc.ExitCode.ToString());
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDSanityCheckViewModel OnFtpDownloadProcessing " + ex.Message);
                isConfirmed = false;
            }

            // Replaces the hash result with the install outcome that UpdateLCDDisplaySDK checks.
            _installResult = isConfirmed;
            // UI state changes go through the dispatcher. On failure, the progress is hidden, the
            // guard released, and the package address becomes the support link.
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (isConfirmed)
                {
                    RetryCount = 0;
                }
                else
                {
                    SoftpaqProgressVisibility = Visibility.Collapsed;
                    _isProcessing = false;
                    ErrorMsgVisibility = Visibility.Visible;
                    SupportLinkVisibility = Visibility.Visible;
                    SupportLink = Setting.FileFullPath;

                }

            }));
        }

        /// <summary>
        /// Creates the folder &lt;root&gt;swsetup\&lt;softpaq name without .exe&gt; and three flag
        /// files inside it when they are missing. The noHyperX.flg file is created only when
        /// DeviceModel's lighting-support property is false. Returns true only if every step ran
        /// without throwing.
        /// </summary>
        public override bool PrepareSoftpaqEnvironment()
        {
            bool created = false;
            try
            {
                OMENEventSource.Log.Info("InstallOmenInstallMonitor (LCDSanityCheckViewModel)");
                // Unlike ExecuteSoftpaq, the name keeps its case here. Windows paths ignore case,
                // so both name the same folder.
                var name = Setting.Softpaq.Replace(".exe", "");
                var swSetupRoot = _root + @"swsetup\" + name;
                var noGUIFlag = swSetupRoot + @"\" + "noui.flg";
                var noHyperXFlag = swSetupRoot + @"\" + "noHyperX.flg";
                var noRebootFlag = swSetupRoot + @"\" + "noreboot.flg";
                if (!System.IO.Directory.Exists(swSetupRoot)) System.IO.Directory.CreateDirectory(swSetupRoot);
                if (!System.IO.File.Exists(noGUIFlag)) System.IO.File.Create(noGUIFlag);
                if (!System.IO.File.Exists(noHyperXFlag) && !Core.Model.Device.Models.DeviceModel.IsKingstonFuryLightingSupport) System.IO.File.Create(noHyperXFlag);
                if (!System.IO.File.Exists(noRebootFlag)) System.IO.File.Create(noRebootFlag);
                created = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDSanityCheckViewModel PrepareSoftpaqEnvironment : " + ex.Message);
            }
            return created;
        }

        protected override void OnFeedbackClick(object obj)
        {
            OmenPubSubEventBase<FeedbackClickEvent>.Instance.Publish();
        }
        /// <summary>
        /// Fetches the config named LCDSettingFileName into the download folder. Returns true only
        /// when the result differs from a default SoftpaqDownloadSetting. Any exception is logged
        /// and yields false, and Setting then keeps whatever was assigned before the throw.
        /// </summary>
        public override async Task<bool> DownloadOmenSdkConfig()
        {
            var downloadResult = false;
            Core.Common.Utilities.DownloadRequestBuilder _request = new Core.Common.Utilities.DownloadRequestBuilder(System.IO.Path.Combine("https://sdk-config.example/SDK_DownloadCfg/", LCDSettingFileName), System.IO.Path.Combine(OmenSdkSoftpaqDownloadFolderPath, LCDSettingFileName));
            try
            {
                Setting = await CommonUIHelpers.HttpClientHelperDownload(_request);
                downloadResult = !Setting.Equals(default(SoftpaqDownloadSetting));
            }
            catch (Exception ex)
            {
                this.LogError($"{this}" + " (Download Omen Sdk Config) : " + ex.Message, "DownloadOmenSdkConfig");
            }
            return downloadResult;
        }

        public override SoftpaqDownloadSetting GetDefaultConfig()
        {
            // Reads the whole embedded JSON and converts it; the resource stream is disposed once
            // the conversion returns.
            using (var fileStream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(OMEN_LCD_DISPLAY_SDK_SOFTPAQ_JSON))
            {
                return SoftpaqDownloadSetting.Convert(new System.IO.StreamReader(fileStream).ReadToEnd());
            }
        }

        private bool _isActive;
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // IsActiveChanged fires only when the value actually changes.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public event EventHandler IsActiveChanged;
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance on every navigation to the view.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {

        }
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // OnNavigatedFrom is empty, so closing is never blocked.
            OnNavigatedFrom(null);
            return false;
        }

        public void WindowStateChange(System.Windows.WindowState state)
        {
            switch (state)
            {
                case System.Windows.WindowState.Normal:
                    break;
                case System.Windows.WindowState.Minimized:
                    break;
                case System.Windows.WindowState.Maximized:
                    break;
                default:
                    break;
            }
        }

        private void Navigate()
        {
            // Same target as the success path in UpdateLCDDisplaySDK; it throws if the
            // parameterless constructor left _regionManager null.
            _regionManager.RequestNavigate("EntireRegion", "ValidationControl");
        }


    }
}
