/*
 * Drives the repair flow for the broadcast camera and voice components from a startup sanity-check
 * screen: a click on the "OmenBroadcast" link runs UpdateOmenBroadcast on a pool thread. That
 * method checks each SDK and driver in turn and, for each one missing, calls
 * ProcessOmenBroadcastInstallonAsync, which fills Setting from the shared
 * OmenBroadcastUtility.setting configuration. ProcessOmenSdkSoftpaq then downloads and hash-checks
 * the softpaq, and ExecuteSoftpaq runs it after PrepareSoftpaqEnvironment has asked the install
 * monitor, over a named pipe, to place flag files in its swsetup folder. The steps pass results
 * through the static OmenBroadcastUtility.InstallResult, so each install must finish before the
 * next check reads it. The _isProcessing, _cursor, Setting and RetryCount fields are shared across
 * these steps and with the retry handlers OnWebDownloadClick and OnHyperlinkClick.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Updater;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Logger;

using Prism;
using Prism.Events;
using Prism.Regions;

namespace IXVEVO.Omen.OmenBroadcastModule.ViewModels
{
    public class SanityCheckOmenBroadcastViewModel : StartupSanityCheckControlViewModel, INavigationAware, IActiveAware, IOmenWindowEventAware
    {
        /// <summary>
        /// Wait cursor for the current install; a new one is created per softpaq in
        /// ProcessOmenBroadcastInstallonAsync and disposed when that softpaq's download or install
        /// ends, or on the failure paths.
        /// </summary>
        private WaitCursor _cursor;
        /// <summary>
        /// Descriptor of the softpaq being handled now (file name, lowercased hash, links); it is
        /// reset to null and refilled at the start of every install step, so it only describes the
        /// last softpaq attempted.
        /// </summary>
        private SoftpaqDownloadSetting Setting { get; set; }

        /// <summary>
        /// Number of user retries; OnWebDownloadClick raises it to 1 on the first retry, and a
        /// successful ExecuteSoftpaq resets it to 0. At 1 or more, failure messages point
        /// SupportLink at the mirror address instead of Setting.FileFullPath.
        /// </summary>
        private int RetryCount { get; set; } = 0;
        /// <summary>
        /// Guards OnHyperlinkClick against starting a second install while one is in progress; it
        /// is set when an install starts and cleared on each exit path of the download step and on
        /// errors.
        /// </summary>
        private bool _isProcessing = false;
        /// <summary>
        /// Root of the drive holding the system directory, so with a system directory under C: the
        /// flag folder becomes C:\swsetup\&lt;softpaq name&gt;.
        /// </summary>
        private readonly string _root = Path.GetPathRoot(Environment.SystemDirectory);
        /// <summary>
        /// Read once when the view model is built; GetVideoAudioSetting uses it to choose the
        /// RTX40, RTX30 or RTX20 entry of the configuration.
        /// </summary>
        public OmenBroadcastVideoType GPUType { get; set; } = OmenBroadcastUtility.GetVideoType();
        private readonly IRegionManager _regionManager = null;
        /// <summary>
        /// The pipe name ends with the current process's session id, so each user session uses its
        /// own pipe name to the install monitor.
        /// </summary>
        private readonly PipeClientV3 _pipeClientOIM = new PipeClientV3($"IXVEVO.Omen.OmenInstallMonitor{Process.GetCurrentProcess().SessionId}", null, false);
        /// <summary>
        /// The SupportLink value "OmenBroadcast" is a token, not a URL: OnHyperlinkClick and
        /// OnWebDownloadClick both recognise it and start the install instead of opening a browser.
        /// </summary>
        public SanityCheckOmenBroadcastViewModel()
        {
            SupportLink = "OmenBroadcast";

            SupportLinkVisibility = Visibility.Visible;
            ContactSupportVisibility = Visibility.Visible;

            ControlVisibility = Visibility.Collapsed;
            ServiceStopNotifierVisibility = Visibility.Collapsed;
            RestartConfirmVM.DialogContent.MenuVisibility = false;
        }
        /// <summary>
        /// Chains to the parameterless constructor for the UI defaults; without a region manager,
        /// ShowBlockUI skips its navigation because it uses a null-conditional call.
        /// </summary>
        public SanityCheckOmenBroadcastViewModel(IRegionManager regionManager) : this()
        {
            _regionManager = regionManager;
        }

        /// <summary>
        /// Accepts either a Uri or a string from the view; a link containing the "OmenBroadcast"
        /// token (a case-sensitive match) starts the install, and any other well-formed absolute
        /// URI is opened with the shell.
        /// </summary>
        public override void OnHyperlinkClick(object obj)
        {
            var link = obj is Uri ? (obj as Uri).AbsoluteUri : obj as string;

            if (link.Contains("OmenBroadcast"))
            {
                OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel OnHyperlinkClick) in Link contains exe and _isProcessing = {_isProcessing} ");
                // A second click while an install runs is only logged, because _isProcessing is
                // still true.
                if (!_isProcessing)
                {
                    _isProcessing = true;
                    // Without internet the install is not started; the flag is cleared right away
                    // so the user can click again once connected.
                    if (!Core.Utilities.Networking.IsInternetAvailable)
                    {
                        NetworkMsgVisibility = Visibility.Visible;
                        _cursor?.Dispose();
                        _isProcessing = false;
                    }
                    else
                    {
                        StartupSanityCheckGA.TrackEvent(StartupSanityCheckGA.Category.CamVoiceSDK, StartupSanityCheckGA.Action.Update_Clicked, StartupSanityCheckGA.Label.CamVoiceSDKError);
                        UpdateOmenBroadcast();
                    }
                }
                OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel OnHyperlinkClick) out Link contains exe and _isProcessing = {_isProcessing} ");
            }
            else if (Uri.IsWellFormedUriString(link, UriKind.Absolute))
            {
                StartupSanityCheckGA.TrackEvent(StartupSanityCheckGA.Category.CamVoiceSDK, StartupSanityCheckGA.Action.LinkClick, StartupSanityCheckGA.Label.CamVoiceSDKError);
                OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel OnHyperlinkClick) process link in");
                // UseShellExecute lets the shell open the URL in the default browser rather than
                // treating it as an executable.
                Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
                OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel OnHyperlinkClick) process link out");
            }
        }

        /// <summary>
        /// Runs the whole chain on a pool thread, so the busy waits in ExecuteSoftpaq and
        /// PrepareSoftpaqEnvironment do not block the UI. The order is video SDK, audio SDK, video
        /// driver, audio driver, common SDK. Each step reads back
        /// OmenBroadcastUtility.InstallResult, and once one step fails every later step is skipped
        /// through the isSucceeded check.
        /// </summary>
        private void UpdateOmenBroadcast()
        {
            Task.Run(async () =>
            {
                var isInstalled = false;
                var isSucceeded = true;
                try
                {
                    // isInstalled records that at least one component was installed, which decides
                    // between asking for a restart and going straight to the camera feature.
                    if (!OmenBroadcastUtility.IsVideoSDKSupport() && isSucceeded)
                    {
                        await ProcessOmenBroadcastInstallonAsync(OmenBroadcastSDKType.DeviceVideo);
                        isSucceeded = OmenBroadcastUtility.InstallResult;
                        isInstalled = true;
                    }
                    if (!OmenBroadcastUtility.IsAudioSDKSupport() && isSucceeded)
                    {
                        await ProcessOmenBroadcastInstallonAsync(OmenBroadcastSDKType.DeviceAudio);
                        isSucceeded = OmenBroadcastUtility.InstallResult;
                        isInstalled = true;
                    }
                    // A driver is reinstalled if its version is below the supported one or if the
                    // driver is not installed at all.
                    if ((!OmenBroadcastUtility.IsVideoDriverVerSupport() || !OmenBroadcastUtility.IsOMENVideoDriverInstall()) && isSucceeded)
                    {
                        await ProcessOmenBroadcastInstallonAsync(OmenBroadcastSDKType.Video);
                        isSucceeded = OmenBroadcastUtility.InstallResult;
                        isInstalled = true;
                    }
                    if ((!OmenBroadcastUtility.IsAudioDriverVerSupport() || !OmenBroadcastUtility.IsOMENAudioDriverInstall()) && isSucceeded)
                    {
                        await ProcessOmenBroadcastInstallonAsync(OmenBroadcastSDKType.Audio);
                        isSucceeded = OmenBroadcastUtility.InstallResult;
                        isInstalled = true;
                    }
                    if (!OmenBroadcastUtility.IsCommonSDKSupport() && isSucceeded)
                    {
                        await ProcessOmenBroadcastInstallonAsync(OmenBroadcastSDKType.Common);
                        isSucceeded = OmenBroadcastUtility.InstallResult;
                        isInstalled = true;
                    }
                    // If every step succeeded, the outcome depends on isInstalled: anything
                    // installed needs a reboot, while nothing installed means all checks already
                    // passed.
                    if (isSucceeded)
                    {

                        if (isInstalled)
                        {
                            // Sets the restart flag, writes a run-once entry, and moves the whole
                            // window to the validation screen on the UI thread, since region
                            // navigation must run on the dispatcher.
                            OmenBroadcastUtility.RestartFlag = true;
                            SanityCheckRestartRequiredHelper.WriteFlagtoRunOnce("OghServiceInstallRebootLater");
                            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _regionManager.RequestNavigate("EntireRegion", "ValidationControl");
                            }));
                        }
                        else
                        {
                            // Nothing needed installing, so the sanity-check view model is marked
                            // for reset and the app is told to navigate to the virtual camera
                            // feature.
                            OmenBroadcastUtility.ResetSanityCheckVM = true;
                            OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance
                                .Publish(new FeatureInitiatedNavigationEventArgs("VirtualCameraControl", string.Empty));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the chain lands here; the method shows the error and
                    // support link and resets the view model state, and SupportLink is pointed at
                    // the current softpaq's download path.
                    OMENEventSource.Log.Error($"{ToString()} (SanityCheckOmenBroadcastViewModel UpdateOmenBroadcast) : {ex.Message}");
                    _cursor?.Dispose();
                    _isProcessing = false;
                    ErrorMsgVisibility = Visibility.Visible;
                    SupportLinkVisibility = Visibility.Visible;
                    SupportLink = Setting.FileFullPath;
                    if (string.IsNullOrEmpty(Setting.FileFullPath))
                    {
                        OMENEventSource.Log.Error($"{ToString()} (SanityCheckOmenBroadcastViewModel UpdateOmenBroadcast) FileFullPath = IsNullOrEmpty");
                    }
                    OmenBroadcastUtility.ResetSanityCheckVM = true;
                }

            });
        }

        /// <summary>
        /// Controls UI elements block (kicks off animation on view side)
        /// </summary>
        /// <param name="show">
        /// Flag to block UI
        /// </param>
        private void ShowBlockUI(bool show)
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                NavigationParameters parameters = new NavigationParameters();
                // The view reads 1 as "start blocking" and 100 as "done", because the
                // BlockUIControl gets the state only through the SoftpaqProgress navigation
                // parameter.
                parameters.Add("SoftpaqProgress", (show) ? 1 : 100);
                _regionManager?.RequestNavigate("EntireRegion", "BlockUIControl", parameters);
            }));
        }

        /// <summary>
        /// Prepares Setting for one component and then hands off to ProcessOmenSdkSoftpaq. A
        /// configuration already cached in OmenBroadcastUtility.setting is reused, so only the
        /// first step of a run downloads it; if the download fails, the built-in default
        /// configuration is stored and used instead.
        /// </summary>
        private async Task ProcessOmenBroadcastInstallonAsync(OmenBroadcastSDKType type)
        {
            _cursor = new WaitCursor();
            Setting = null;

            SoftpaqProgress = 1;
            SoftpaqStage = Resources.Text_Downloading;
            SoftpaqProgressVisibility = Visibility.Visible;
            ShowBlockUI(true);
            var isDownload = false;
            // A non-null cached configuration counts as a successful download, so later steps in
            // the same run skip the network fetch.
            if (OmenBroadcastUtility.setting != null)
            {
                isDownload = true;
            }
            else
            {
                isDownload = await OmenBroadcastUtility.DownloadOmenBroadcastConfig();
            }
            if (!isDownload)
            {
                OmenBroadcastUtility.setting = OmenBroadcastUtility.GetDefaultConfig();
                Setting = OmenBroadcastUtility.setting;
            }
            else
            {
                Setting = OmenBroadcastUtility.setting;
            }

            // Each component type takes its softpaq name, hash and links from a different branch
            // of the configuration: drivers from Device.Camera or Device.Audio, SDKs by GPU type,
            // and the common SDK from Common.
            if (type == OmenBroadcastSDKType.Video)
            {
                SoftpaqStage = Resources.Text_Driver + " " + Resources.Text_Downloading;
                Setting.Softpaq = OmenBroadcastUtility.setting.Device.Camera.SupportVersion.Softpaq;
                // The hash is lowercased because ProcessOmenSdkSoftpaq compares it to the computed
                // SHA-256 with ==, which is case-sensitive.
                Setting.Hash = OmenBroadcastUtility.setting.Device.Camera.SupportVersion.Hash.ToLowerInvariant();
                Setting.DefaultLink = OmenBroadcastUtility.setting.Device.Camera.SupportVersion.DefaultLink;
                Setting.ChinaLink = OmenBroadcastUtility.setting.Device.Camera.SupportVersion.ChinaLink;
            }
            else if (type == OmenBroadcastSDKType.Audio)
            {
                SoftpaqStage = Resources.Text_Driver + " " + Resources.Text_Downloading;
                Setting.Softpaq = OmenBroadcastUtility.setting.Device.Audio.SupportVersion.Softpaq;
                Setting.Hash = OmenBroadcastUtility.setting.Device.Audio.SupportVersion.Hash.ToLowerInvariant();
                Setting.DefaultLink = OmenBroadcastUtility.setting.Device.Audio.SupportVersion.DefaultLink;
                Setting.ChinaLink = OmenBroadcastUtility.setting.Device.Audio.SupportVersion.ChinaLink;
            }
            else if (type == OmenBroadcastSDKType.DeviceAudio || type == OmenBroadcastSDKType.DeviceVideo)
            {
                // The device SDK entries depend on the GPU type, so they are picked in
                // GetVideoAudioSetting.
                GetVideoAudioSetting(type);
            }
            else if (type == OmenBroadcastSDKType.Common)
            {
                SoftpaqStage = Resources.Text_CommonSDK + " " + Resources.Text_Downloading;
                Setting.Softpaq = OmenBroadcastUtility.setting.Common.SupportVersion.Softpaq;
                Setting.Hash = OmenBroadcastUtility.setting.Common.SupportVersion.Hash.ToLowerInvariant();
                Setting.DefaultLink = OmenBroadcastUtility.setting.Common.SupportVersion.DefaultLink;
                Setting.ChinaLink = OmenBroadcastUtility.setting.Common.SupportVersion.ChinaLink;
            }

            // Awaited so the caller only reads InstallResult after download and install have both
            // finished.
            await ProcessOmenSdkSoftpaq(type);
        }

        /// <summary>
        /// Downloads the softpaq into OmenSdkSoftpaqDownloadFolderPath unless a file with a
        /// matching hash is already there, then installs it. It stores the download result in
        /// OmenBroadcastUtility.InstallResult, which ExecuteSoftpaq overwrites with the install
        /// result. Both the success and error paths end by unblocking the UI, disposing the cursor
        /// and clearing _isProcessing.
        /// </summary>
        public async Task ProcessOmenSdkSoftpaq(OmenBroadcastSDKType type)
        {
            _isProcessing = true;
            try
            {
                var request = new DownloadRequestBuilder(Setting.FileFullPath, Path.Combine(OmenSdkSoftpaqDownloadFolderPath, Setting.Softpaq), Setting.Hash);
                var progressAction = new Action<double>(progress =>
                {
                    // Download progress fills the lower part of the bar, and the installer wait
                    // loop takes it from 80 upward. If progress runs from 0 to 100, the bar goes
                    // from 1 to 80; for example, 50 gives Math.Round(39.5) = 40 (banker's
                    // rounding) plus 1, which is 41.
                    SoftpaqProgress = (int)Math.Round(progress * 0.79) + 1;
                });

                // A file left by an earlier attempt is reused only if its SHA-256 equals the
                // configured hash.
                var isverify = Setting.Hash == HashUtilities.GenerateSha256(request.FilePath) && File.Exists(request.FilePath);
                if (!isverify)
                {
                    if (File.Exists(request.FilePath))
                    {
                        // A file with a mismatched hash is removed first, so the downloader writes
                        // a fresh copy to the same path.
                        File.Delete(request.FilePath);
                    }
                    OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel ProcessOmenSdkSoftpaq) DownloadByBits Start download");
                    await SoftpaqDownloadHelper.DownloadByBits(request, progressAction);
                    // A missing file after the BITS download triggers a second attempt over
                    // HttpClient; the re-check below verifies whichever copy exists.
                    if (!File.Exists(request.FilePath))
                    {
                        OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel ProcessOmenSdkSoftpaq) DownloadByHttpClient Start download");
                        await SoftpaqDownloadHelper.DownloadByHttpClient(request, progressAction);
                    }
                    OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel ProcessOmenSdkSoftpaq) done download");
                    isverify = Setting.Hash == HashUtilities.GenerateSha256(request.FilePath) && File.Exists(request.FilePath);
                }
                // Set before the install so a failed download reports false to UpdateOmenBroadcast
                // without reaching ExecuteSoftpaq.
                OmenBroadcastUtility.InstallResult = isverify;
                if (isverify)
                {
                    OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel ProcessOmenSdkSoftpaq) Start ExecuteSoftpaq");
                    ExecuteSoftpaq(type);
                    OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel ProcessOmenSdkSoftpaq) Done ExecuteSoftpaq");
                }
                else
                {
                    OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel ProcessOmenSdkSoftpaq) Download fail");
                    if (!Core.Utilities.Networking.IsInternetAvailable)
                    {
                        NetworkMsgVisibility = Visibility.Visible;
                    }
                    else
                    {
                        OMENEventSource.Log.Info($"{ToString()} (SanityCheckOmenBroadcastViewModel ProcessOmenSdkSoftpaq) setting.Hash: {Setting.Hash}");
                        ErrorMsgVisibility = Visibility.Visible;
                        SupportLinkVisibility = Visibility.Visible;
                        // Before any retry the user is pointed at the configured download path;
                        // after a retry, at the mirror address built from the softpaq name.
                        if (RetryCount < 1)
                        {
                            SupportLink = Setting.FileFullPath;
                        }
                        else
                        {
                            SupportLink = $"https://softpaq-mirror.example/broadcast/{Setting.Softpaq}";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"SanityCheckOmenBroadcastViewModel ProcessOmenSdkSoftpaq : {ex}");
                ErrorMsgVisibility = Visibility.Visible;
                SupportLinkVisibility = Visibility.Visible;
                if (RetryCount < 1)
                {
                    SupportLink = Setting.FileFullPath;
                }
                else
                {
                    SupportLink = $"https://softpaq-mirror.example/broadcast/{Setting.Softpaq}";
                }

            }
            // Runs after the try/catch on both outcomes, because the catch above does not rethrow.
            ShowBlockUI(false);
            _cursor?.Dispose();
            _isProcessing = false;
        }
        /// <summary>
        /// Runs the downloaded softpaq and blocks the calling thread until the installer process
        /// exits. A zero exit code counts as success and is stored in
        /// OmenBroadcastUtility.InstallResult before returning. It is meant to be called off the UI
        /// thread, since it sleeps in a loop while it waits.
        /// </summary>
        public void ExecuteSoftpaq(OmenBroadcastSDKType type)
        {
            var isConfirmed = false;
            bool waitForProcess = true;

            try
            {
                if (type == OmenBroadcastSDKType.Default)
                {
                    SoftpaqStage = Resources.Text_Installing;
                }
                else if (type == OmenBroadcastSDKType.Video || type == OmenBroadcastSDKType.Audio)
                {
                    SoftpaqStage = Resources.Text_Driver + " " + Resources.Text_Installing;
                }
                else if (type == OmenBroadcastSDKType.DeviceAudio)
                {
                    SoftpaqStage = Resources.Text_AudioSDK + " " + Resources.Text_Installing;
                }
                else if (type == OmenBroadcastSDKType.DeviceVideo)
                {
                    SoftpaqStage = Resources.Text_VideoSDK + " " + Resources.Text_Installing;
                }
                else if (type == OmenBroadcastSDKType.Common)
                {
                    SoftpaqStage = Resources.Text_CommonSDK + " " + Resources.Text_Installing;
                }

                // The flag files must exist in the swsetup folder before the installer starts,
                // because the installer's arguments point it at that same folder.
                PrepareSoftpaqEnvironment(type);

                Process process = new Process();
                ProcessStartInfo info = new ProcessStartInfo();

                // Lowercased and stripped of ".exe" so the folder name matches the one
                // PrepareSoftpaqEnvironment builds from the same Softpaq value.
                var softpaqName = Setting?.Softpaq.ToLower().Replace(".exe", "");

                info.UseShellExecute = true;
                info.FileName = Path.Combine(OmenSdkSoftpaqDownloadFolderPath, Setting?.Softpaq);
                // The /f argument names the swsetup folder that holds the flag files created just
                // before.
                info.Arguments = $"/s /f {_root}swsetup\\{softpaqName}";
                info.WindowStyle = ProcessWindowStyle.Normal;
                process.EnableRaisingEvents = true; // Because of this statement we able to get exit event.
                process.StartInfo = info;
                // The Exited handler is the only thing that ends the wait loop below; the handler
                // may run on another thread.
                process.Exited += (s, e) =>
                {
                    waitForProcess = false;
                };

                OMENEventSource.Log.Info($"SanityCheckOmenBroadcastViewModel ExecuteSoftpaq() show UAC Start, softpaqName: {softpaqName}");
                process.Start();
                OMENEventSource.Log.Info($"SanityCheckOmenBroadcastViewModel ExecuteSoftpaq() show UAC End");

                // Each pass adds one to seconds and sleeps 500 ms, so the bar rises from 80 by
                // Math.Round(seconds * 0.2). For example, pass 3 gives 81, and from pass 93 (about
                // 46.5 s) the value 99 is held until the process exits.
                int seconds = 0;
                while (waitForProcess)
                {
                    double progress = Math.Round(seconds++ * 0.2) + 80;
                    SoftpaqProgress = (int)((progress > 99) ? 99 : progress);
                    System.Threading.Thread.Sleep(500);
                }
                // The 2-second pause keeps the full bar on screen before the next step replaces
                // it.
                SoftpaqProgress = 100;
                System.Threading.Thread.Sleep(2000);

                // ExitCode can be read here because the process has exited once the loop ends; any
                // non-zero code leaves isConfirmed false.
                if (process.ExitCode == 0)
                {
                    isConfirmed = true;
                }
                OMENEventSource.Log.Info($"SanityCheckOmenBroadcastViewModel ExecuteSoftpaq ExitCode: {process.ExitCode.ToString()}");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SanityCheckOmenBroadcastViewModel OnFtpDownloadProcessing " + ex.Message);
                isConfirmed = false;
            }

            // Set on the calling thread before the dispatcher post, so UpdateOmenBroadcast reads
            // the install result as soon as this method returns.
            OmenBroadcastUtility.InstallResult = isConfirmed;

            // The UI follow-up runs later on the dispatcher: success clears the retry count, and
            // failure hides the progress and shows the error with the download path as the support
            // link.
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
        /// Makes sure the install monitor helper is running, then has it place flag files in
        /// &lt;root&gt;swsetup\&lt;softpaq name&gt;. The files are deleted and recreated through
        /// the pipe rather than directly. noui.flg and noreboot.flg are requested for every type,
        /// Camera.flg only for Video and Audio.flg only for Audio. Exceptions are logged and
        /// swallowed, so ExecuteSoftpaq still runs the installer.
        /// </summary>
        public void PrepareSoftpaqEnvironment(OmenBroadcastSDKType type)
        {
            try
            {
                OMENEventSource.Log.Info("InstallOmenInstallMonitor (SanityCheckOmenBroadcastViewModel)");
                IAppInstallUtilities helper = OmenInstallMonitorAppInstallUtilities.Create();
                // When the helper is not already in Program Files, its files are copied from the
                // packaged app to a temporary Win32 location and launched from there.
                if (!helper.IsHelperInProgramFiles())
                {
                    helper.CopyFilesFromUWPToTempWin32();
                    helper.LaunchHelper(false);
                }
                // Gives the helper time to start before the pipe messages below are sent.
                System.Threading.Thread.Sleep(1000);

                var softpaqName = Setting.Softpaq.Replace(".exe", "");
                string prefix = $"{_root}swsetup\\{softpaqName}";
                var noui = prefix + "\\noui.flg";
                var noreboot = prefix + "\\noreboot.flg";
                var camreboot = prefix + "\\Camera.flg";
                var audioreboot = prefix + "\\Audio.flg";

                // Creating the folder here lets the File.Exists checks and the monitor's writes
                // target an existing directory.
                if (!Directory.Exists(prefix))
                { Directory.CreateDirectory(prefix); };

                // Stale flags from an earlier run are removed first, so only the flags wanted for
                // this softpaq type remain.
                if (File.Exists(noui))
                {  // direct to delete current flag
                    SendPipeMessageOIM(OmenInstallMonitorCmd.DelSoftpaqFlag, noui);
                }
                if (File.Exists(noreboot))
                {  // direct to delete current flag
                    SendPipeMessageOIM(OmenInstallMonitorCmd.DelSoftpaqFlag, noreboot);
                }
                if (File.Exists(camreboot))
                {  // direct to delete current flag
                    SendPipeMessageOIM(OmenInstallMonitorCmd.DelSoftpaqFlag, camreboot);
                }
                if (File.Exists(audioreboot))
                {  // direct to delete current flag
                    SendPipeMessageOIM(OmenInstallMonitorCmd.DelSoftpaqFlag, audioreboot);
                }
                // Pipe sends are fire-and-forget, so these sleeps are the only thing giving the
                // monitor time to act on the delete requests before the existence checks that
                // follow.
                System.Threading.Thread.Sleep(1000); // wait until file generate then write into file

                if (!File.Exists(noui))
                {
                    SendPipeMessageOIM(OmenInstallMonitorCmd.CreateSoftpaqFlag, noui);
                }
                if (!File.Exists(noreboot))
                {
                    SendPipeMessageOIM(OmenInstallMonitorCmd.CreateSoftpaqFlag, noreboot);
                }
                // Camera.flg is requested only for the video driver and Audio.flg only for the
                // audio driver; SDK installs get just noui.flg and noreboot.flg.
                if (type == OmenBroadcastSDKType.Video && !File.Exists(camreboot))
                {
                    SendPipeMessageOIM(OmenInstallMonitorCmd.CreateSoftpaqFlag, camreboot);
                }
                if (type == OmenBroadcastSDKType.Audio && !File.Exists(audioreboot))
                {
                    SendPipeMessageOIM(OmenInstallMonitorCmd.CreateSoftpaqFlag, audioreboot);
                }
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SanityCheckOmenBroadcastViewModel PrepareSoftpaqEnvironment : " + ex.Message);
            }
        }
        /// <summary>
        /// Wraps the command and its data in a PerseusRevMsg, with the command's enum value as
        /// FuncType, and sends it on a pool thread. The caller never waits for the send or any
        /// reply.
        /// </summary>
        public void SendPipeMessageOIM(OmenInstallMonitorCmd command, object data = null)
        {
            Task.Run(() =>
            {
                var req = new PerseusRevMsg()
                {
                    FuncType = (int)command,
                    SendParameter = data
                };
                _pipeClientOIM.SendMsgAsync(req, -1);
            });
        }

        /// <summary>
        /// Fills Setting for the audio or video SDK from the configuration entry that matches
        /// GPUType. RTX4 selects the RTX40 entry and RTX3 the RTX30 entry; any other GPU type,
        /// including unknown ones, falls back to the RTX20 entry.
        /// </summary>
        private void GetVideoAudioSetting(OmenBroadcastSDKType type)
        {
            if (type == OmenBroadcastSDKType.DeviceAudio)
            {
                SoftpaqStage = Resources.Text_AudioSDK + " " + Resources.Text_Downloading;
                if (GPUType == OmenBroadcastVideoType.RTX4)
                {
                    Setting.Softpaq = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX40.Softpaq;
                    Setting.Hash = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX40.Hash.ToLowerInvariant();
                    Setting.DefaultLink = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX40.DefaultLink;
                    Setting.ChinaLink = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX40.ChinaLink;
                }
                else if (GPUType == OmenBroadcastVideoType.RTX3)
                {
                    Setting.Softpaq = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX30.Softpaq;
                    Setting.Hash = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX30.Hash.ToLowerInvariant();
                    Setting.DefaultLink = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX30.DefaultLink;
                    Setting.ChinaLink = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX30.ChinaLink;
                }
                else
                {
                    Setting.Softpaq = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX20.Softpaq;
                    Setting.Hash = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX20.Hash.ToLowerInvariant();
                    Setting.DefaultLink = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX20.DefaultLink;
                    Setting.ChinaLink = OmenBroadcastUtility.setting.Audio.SupportVersion.RTX20.ChinaLink;
                }
            }
            else
            {
                SoftpaqStage = Resources.Text_VideoSDK + " " + Resources.Text_Downloading;
                if (GPUType == OmenBroadcastVideoType.RTX4)
                {
                    Setting.Softpaq = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX40.Softpaq;
                    Setting.Hash = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX40.Hash.ToLowerInvariant();
                    Setting.DefaultLink = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX40.DefaultLink;
                    Setting.ChinaLink = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX40.ChinaLink;
                }
                else if (GPUType == OmenBroadcastVideoType.RTX3)
                {
                    Setting.Softpaq = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX30.Softpaq;
                    Setting.Hash = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX30.Hash.ToLowerInvariant();
                    Setting.DefaultLink = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX30.DefaultLink;
                    Setting.ChinaLink = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX30.ChinaLink;
                }
                else
                {
                    Setting.Softpaq = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX20.Softpaq;
                    Setting.Hash = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX20.Hash.ToLowerInvariant();
                    Setting.DefaultLink = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX20.DefaultLink;
                    Setting.ChinaLink = OmenBroadcastUtility.setting.Camera.SupportVersion.RTX20.ChinaLink;
                }
            }

        }

        /// <summary>
        /// Publishes a feedback event for other modules to handle, and records the click under the
        /// camera/voice SDK error category.
        /// </summary>
        protected override void OnFeedbackClick(object obj)
        {
            OmenPubSubEventBase<FeedbackClickEvent>.Instance.Publish();
            StartupSanityCheckGA.TrackEvent(StartupSanityCheckGA.Category.CamVoiceSDK, StartupSanityCheckGA.Action.Feedback_Clicked, StartupSanityCheckGA.Label.CamVoiceSDKError);
        }
        /// <summary>
        /// Retry handler for the download link. The "OmenBroadcast" token is replaced by the
        /// current download path, and anything that is not a well-formed absolute URI is ignored.
        /// The first retry reruns the full install in the app, and every later one deletes the
        /// local flag files and opens the link in the browser.
        /// </summary>
        public override void OnWebDownloadClick(object obj)
        {
            if (obj.ToString() == "OmenBroadcast")
            {
                obj = Setting.FileFullPath;
            }
            var link = string.Empty;
            if (obj is Uri)
            {
                link = (obj as Uri).AbsoluteUri;
            }
            else
            {
                link = obj as string;
            }

            if (!Uri.IsWellFormedUriString(link, UriKind.Absolute))
            {
                return;
            }

            // On the first retry RetryCount goes from 0 to 1, so the failure messages from this
            // rerun switch SupportLink to the mirror address.
            if (RetryCount < 1)
            {
                RetryCount += 1;
                ErrorMsgVisibility = Visibility.Collapsed;
                ControlVisibility = Visibility.Visible;
                OnHyperlinkClick("OmenBroadcast");
            }
            else
            {
                // Here the flags are deleted directly rather than through the install monitor
                // pipe, before the user downloads the softpaq by hand.
                var softpaqName = Setting.Softpaq.Replace(".exe", "");
                String prefix = $"{_root}swsetup\\{softpaqName}";

                var noui = prefix + "\\noui.flg";
                if (File.Exists(noui))
                {  // direct to delete current flag
                    File.Delete(noui);
                }
                var noreboot = prefix + "\\noreboot.flg";
                if (File.Exists(noreboot))
                {  // direct to delete current flag
                    File.Delete(noreboot);
                }
                Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Prism active-awareness; IsActiveChanged fires only when the value actually changes, so
        /// setting the same value twice raises it once.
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

        private bool _isActive;

        /// <summary>
        /// Asks the region manager for a navigation target.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <returns><see langword="true" />.</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance for every navigation to its view instead
            // of creating a new one.
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Called when [navigated to].
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Never blocks the window from closing.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            OnNavigatedFrom(null);
            return false;
        }

        /// <summary>
        /// Handler for WindowWindowStateChange to get the window state after maximimize or restore it is for responsive UI in feature. 
        /// </summary>
        /// <param name="state"></param>
        public void WindowStateChange(WindowState state)
        {
            // Every window state is accepted with no action yet, so resizing has no effect on this
            // view model.
            switch (state)
            {
                case WindowState.Normal:
                    break;
                case WindowState.Minimized:
                    break;
                case WindowState.Maximized:
                    break;
            }
        }
    }
}
