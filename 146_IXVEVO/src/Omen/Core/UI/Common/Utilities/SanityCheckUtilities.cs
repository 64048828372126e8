/*
 * Startup checks that decide whether the sanity-check view model should show a warning, plus
 * helpers that read the SDK version file under the Windows folder and compare it with a supported
 * version held in an embedded JSON resource. RunSanityCheck combines a non-working service check
 * with IsOmenSdkSupportVersion and switches the view model to its warning header when either
 * fails. The broadcast and LCD checks either return a pass/navigate result or push a warning
 * message and support link into the view model through the WPF dispatcher. Fail-reason
 * descriptions and analytics data are looked up by OmenHsaClient.IntelSDKInitFailReason, so that
 * value must be set before either lookup runs.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public static class SanityCheckUtilities
    {
        /// <summary>
        /// Resource name handed to CommonDataStructureHelper; the stream it yields must hold a
        /// single JSON string that Version can parse, which IsOmenSdkSupportVersion compares
        /// against.
        /// </summary>
        public const string OMEN_SDK_SUPPORT_VER_JSON = "IXVEVO.Omen.Core.Model.DataStructure.JSON.OmenSdkSupportVersion.json";
        /// <summary>
        /// Resolved once when the type is initialised, from the Windows folder, so every method
        /// called without a path checks the same file.
        /// </summary>
        private static readonly string _omenDefaultSdkVerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "OMENSDK_Ver.exe");

        /// <summary>
        /// The body runs on a thread-pool task. When a reboot is pending it only shows the restart
        /// prompt. Otherwise it marshals the whole check onto the UI thread with a blocking Invoke
        /// and shows the warning header if any listed service is not working or the installed SDK
        /// is older than supported. A null view model makes the call do nothing.
        /// </summary>
        public static async Task RunSanityCheck(StartupSanityCheckControlViewModel sanityCheckVM, List<string> serviceList = null)
        {
            await Task.Run(() =>
            {
                if (sanityCheckVM != null)
                {
                    if (sanityCheckVM.RebootLater)
                    {
                        sanityCheckVM.ControlVisibility = Visibility.Visible;
                        sanityCheckVM.RestartVisibility = Visibility.Visible;
                        sanityCheckVM.RestartLaterVisibility = Visibility.Collapsed;
                        sanityCheckVM.RestartString = Resources.Text_PleaseRebootPC;
                    }
                    else
                    {
                        // Invoke blocks the pool thread until the check finishes on the
                        // dispatcher, so the returned task completes only after the view model has
                        // been updated.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            var hpServices = OmenServicesHelper.GetHpNonWorkingServices(serviceList);
                            // A null result from the service helper counts as no failing services,
                            // because the lifted comparison null > 0 is false.
                            bool needUpdateNetworkDriverVerion = hpServices?.Count > 0;
                            bool isNeedUpdateOmenSdkVersion = !IsOmenSdkSupportVersion();

                            if (needUpdateNetworkDriverVerion || isNeedUpdateOmenSdkVersion)
                            {
                                sanityCheckVM.HeaderItem = sanityCheckVM.WarningHeaderItem;
                                sanityCheckVM.ControlVisibility = Visibility.Visible;
                            }
                        });
                    }
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the file's ProductVersion parsed as a Version, whereas IsOmenSdkSupportVersion
        /// reads FileVersion. A missing file, a missing version string or one that Version cannot
        /// parse all yield 0.0.0.0. For example, a product version of "1.2 beta" throws in the
        /// Version constructor, is logged, and falls through to the default.
        /// </summary>
        public static Version GetOmenSdkVersion(string path = null)
        {
            if (path == null)
            {
                path = _omenDefaultSdkVerPath;
            }

            if (File.Exists(path))
            {
                try
                {
                    string curOmenSdkVer = FileVersionInfo.GetVersionInfo(path)?.ProductVersion;
                    return curOmenSdkVer != null ? new Version(curOmenSdkVer) : new Version("0.0.0.0");
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Info($"{nameof(GetOmenSdkVersion)}() exception: {e}");
                }
            }

            return new Version("0.0.0.0");
        }

        public static bool IsOmenSdkInstalled()
        {
            try
            {
                return File.Exists(_omenDefaultSdkVerPath);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{nameof(IsOmenSdkInstalled)}() exception: {e}");
            }

            return File.Exists("C:\\Windows\\OMENSDK_Ver.exe");
        }

        public static bool IsOmenSdkSupportVersion(string sdkPath = null)
        {
            bool isSupportVersion = false;
            var omenSdkPath = sdkPath ?? _omenDefaultSdkVerPath;
            if (File.Exists(omenSdkPath))
            {
                try
                {
                    using (var stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(OMEN_SDK_SUPPORT_VER_JSON))
                    {
                        // The resource is deserialised as a bare JSON string, so its content must
                        // be a quoted version string rather than an object.
                        string curSupportSdkVer = (JsonConvert.DeserializeObject<string>(new StreamReader(stream).ReadToEnd()));
                        string curOmenSdkVer = FileVersionInfo.GetVersionInfo(omenSdkPath)?.FileVersion;
                        OMENEventSource.Log.Info($"CheckOmenSdkVersion() Omen Sdk current version: {curOmenSdkVer}, support verion: {curSupportSdkVer}");
                        Version sdkVersion = new Version(curOmenSdkVer);
                        Version supportSdkVersion = new Version(curSupportSdkVer);
                        isSupportVersion = sdkVersion.CompareTo(supportSdkVersion) >= 0;
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"CheckOmenSdkVersion() exception: {e}");
                }
            }
            else
            {
                OMENEventSource.Log.Info("CheckOmenSdkVersion() Can't detect OMEN SDK verison file");
            }

            return isSupportVersion;
        }

        /// <summary>
        /// Runs OmenBroadcastCheck on a thread-pool task and blocks the calling thread until the
        /// result is available.
        /// </summary>
        public static OmenBroadcastCheckInfo RunOmenBroadcastCheck(StartupSanityCheckControlViewModel sanityCheckVM, string controlName)
        {
            return Task.Run(() =>
            {
                return OmenBroadcastCheck(sanityCheckVM, controlName);
            }).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Produces one of three outcomes. A null view model gives pass false and navigate false. A
        /// pending broadcast restart gives navigate true without running any driver check.
        /// Otherwise pass is true only if every driver and SDK check succeeds, and any failure sets
        /// navigate instead. The &amp;&amp; chain stops at the first failing check, so later checks
        /// are not run.
        /// </summary>
        public static OmenBroadcastCheckInfo OmenBroadcastCheck(StartupSanityCheckControlViewModel sanityCheckVM, string controlName)
        {

            bool isOmenBroadcastCheckPass = false;
            bool isNeedNavigate = false;

            if (sanityCheckVM != null)
            {
                if (OmenBroadcastUtility.RestartFlag)
                {
                    isNeedNavigate = true;
                }
                else if (OmenBroadcastUtility.IsNvidiaDriverSupport() &&
                    OmenBroadcastUtility.IsVideoDriverVerSupport() &&
                    OmenBroadcastUtility.IsAudioDriverVerSupport() &&
                    OmenBroadcastUtility.IsOMENVideoDriverInstall() &&
                    OmenBroadcastUtility.IsOMENAudioDriverInstall() &&
                    OmenBroadcastUtility.IsCommonSDKSupport() &&
                    OmenBroadcastUtility.IsVideoSDKSupport() &&
                    OmenBroadcastUtility.IsAudioSDKSupport()
                    )
                {
                    isOmenBroadcastCheckPass = true;
                }
                else
                {
                    isNeedNavigate = true;
                }
               
            }

            return new OmenBroadcastCheckInfo
            {
                OmenBroadcastCheckResult = isOmenBroadcastCheckPass,
                IsNeedNavigate = isNeedNavigate
            };
        }

        /// <summary>
        /// Chooses the message by the first cause. When IsNvidiaDriverSupport fails, the
        /// driver-update text and its download page are used; otherwise the generic driver/SDK text
        /// is used, with the broadcast launcher name as the link. The view model is then updated
        /// asynchronously through BeginInvoke, so the values may not be set yet when this method
        /// returns, and the catch covers only the scheduling, not errors inside the posted action.
        /// </summary>
        public static void RunOmenBroadcastDriverCheck(StartupSanityCheckControlViewModel sanityCheckVM)
        {
            if (sanityCheckVM != null)
            {
                string deviceWarningMessage = "";
                string supportLink = "";

                if (!OmenBroadcastUtility.IsNvidiaDriverSupport())
                {
                    deviceWarningMessage = Resources.Text_NV_Driver_Not_Installed + "\r\n" + Resources.Text_NV_Driver_Not_Installed_Update;
                    supportLink = "https://www.nvidia.com/en-us/geforce/drivers/";
                }
                else
                {
                    deviceWarningMessage = Resources.Text_Driver_SDK_Not_Installed + "\r\n" + Resources.Text_Driver_SDK_Not_Installed_Update;
                    supportLink = "OmenBroadcast";
                }

                try
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        sanityCheckVM.ControlVisibility = Visibility.Visible;
                        sanityCheckVM.ServiceStopNotifierVisibility = Visibility.Collapsed;
                        sanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Collapsed;
                        sanityCheckVM.DeviceWarningMessage = deviceWarningMessage;
                        sanityCheckVM.SupportLink = supportLink;
                        StartupSanityCheckGA.TrackScreenViewHit(StartupSanityCheckGA.ScreenView.CamVoiceSDKError);
                    }));

                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"{nameof(RunOmenBroadcastDriverCheck)}() exception {e}");
                }

            }
        }

        /// <summary>
        /// Follows the same flow as RunOmenBroadcastDriverCheck but has no driver branch and no
        /// analytics hit: it always shows the generic driver/SDK message and uses the LCD launcher
        /// name as the support link.
        /// </summary>
        public static void RunLCDSDKCheck(StartupSanityCheckControlViewModel sanityCheckVM)
        {
            if (sanityCheckVM != null)
            {
                string deviceWarningMessage = "";
                string supportLink = "";
                                deviceWarningMessage = Resources.Text_Driver_SDK_Not_Installed + "\r\n" + Resources.Text_Driver_SDK_Not_Installed_Update;
                supportLink = LCDDisplayUtility.LAUNCHER_NAME;

                try
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        sanityCheckVM.ControlVisibility = Visibility.Visible;
                        sanityCheckVM.ServiceStopNotifierVisibility = Visibility.Collapsed;
                        sanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Collapsed;
                        sanityCheckVM.DeviceWarningMessage = deviceWarningMessage;
                        sanityCheckVM.SupportLink = supportLink;
                    }));

                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"{nameof(RunLCDSDKCheck)}() exception {e}");
                }

            }
        }

        // 0: title, 1: content
        private static readonly Dictionary<OverClockingSDKFailReason, string[]> _reason = new Dictionary<OverClockingSDKFailReason, string[]>
        {
            { OverClockingSDKFailReason.HWIDError, new [] {Resources.Text_Sanity_Title_Error_Hwid_Error, Resources.Text_Sanity_XTU_Cant_Recognize_Hw} },
            { OverClockingSDKFailReason.XTUNotExisted, new [] {Resources.Text_Sanity_Title_Error_Intel_Xtu_Service_Not_Found, Resources.Text_Sanity_XTU_Service_Not_Running} },
            { OverClockingSDKFailReason.XTUNotRunning, new [] {Resources.Text_Sanity_Title_Error_Intel_Xtu_Service_Not_running, Resources.Text_Sanity_XTU_Service_Not_Running } },
            { OverClockingSDKFailReason.XTUOOD, new [] {Resources.Text_Sanity_Title_Error_Intel_Xtu_Version_Out_Of_Date, Resources.Text_Sanity_Sdk_OutOfDate} },
            { OverClockingSDKFailReason.RebootDuringInstall, new [] {Resources.Text_Sanity_Title_Error_Unexcepted_Reboot_During_Installation, Resources.Text_Sanity_Sdk_Installation_Interrupted} },
            { OverClockingSDKFailReason.XTUSDKFail, new [] {Resources.Text_Sanity_Title_Error_Intel_Xtu_Service_Initialization_Fail, Resources.Text_Sanity_XTU_Service_Not_Running} },
        };

        /// <summary>
        /// Each entry holds screen view, category and label at indexes 0 to 2, which
        /// SetOcSdkFailGaEvent casts back to their enum types, so that order must stay fixed. This
        /// table also covers XTUFunctionLost, which _reason has no entry for.
        /// </summary>
        private static readonly Dictionary<OverClockingSDKFailReason, object[]> _gaData = new
            Dictionary<OverClockingSDKFailReason, object[]>
        {
            { OverClockingSDKFailReason.HWIDError, new object[] {StartupSanityCheckGA.ScreenView.HWIDError, StartupSanityCheckGA.Category.IntelSDK, StartupSanityCheckGA.Label.HWIDError}},
            { OverClockingSDKFailReason.XTUOOD, new object[] {StartupSanityCheckGA.ScreenView.IntelXTUOOD, StartupSanityCheckGA.Category.IntelSDK, StartupSanityCheckGA.Label.XTUOOD}},
            { OverClockingSDKFailReason.XTUNotExisted, new object[] {StartupSanityCheckGA.ScreenView.XTUNotExisted, StartupSanityCheckGA.Category.IntelSDK, StartupSanityCheckGA.Label.XTUNotExisted}},
            { OverClockingSDKFailReason.XTUNotRunning, new object[] {StartupSanityCheckGA.ScreenView.XTUNotRunning, StartupSanityCheckGA.Category.IntelSDK, StartupSanityCheckGA.Label.XTUNotRunning}},
            { OverClockingSDKFailReason.RebootDuringInstall, new object[] {StartupSanityCheckGA.ScreenView.RebootDuringInstall, StartupSanityCheckGA.Category.IntelSDK, StartupSanityCheckGA.Label.RebootDuringInstall}},
            { OverClockingSDKFailReason.XTUFunctionLost, new object[] {StartupSanityCheckGA.ScreenView.XTUFunctionLost, StartupSanityCheckGA.Category.IntelSDK, StartupSanityCheckGA.Label.XTUFunctionLost}},
            { OverClockingSDKFailReason.XTUSDKFail, new object[] {StartupSanityCheckGA.ScreenView.XTUSDKFail, StartupSanityCheckGA.Category.IntelSDK, StartupSanityCheckGA.Label.XTUSDKFail}},
        };


        /// <summary>
        /// Looks up the title and content pair for the current fail reason. A reason with no entry,
        /// such as XTUFunctionLost, throws KeyNotFoundException, which is logged and answered with
        /// the XTUSDKFail pair, so a two-element array is always returned.
        /// </summary>
        public static string[] GetIntelSdkFailReasonDesc()
        {
            try
            {
                var reason = _reason[OmenHsaClient.IntelSDKInitFailReason];
                OMENEventSource.Log.Info($"GetIntelSdkFailReasonDesc: Title={reason[0]}, Context={reason[1]}");
                return reason;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{nameof(GetIntelSdkFailReasonDesc)}() exception: {e}");
            }

            return _reason[OverClockingSDKFailReason.XTUSDKFail];
        }

        // Sanity check OC SDK init GA
        public static void SetOcSdkFailGaEvent(StartupSanityCheckControlViewModel sanityCheckVM)
        {
            // The indexer throws KeyNotFoundException for a reason missing from _gaData, and
            // nothing here catches it, so it reaches the caller.
            var gaData = _gaData[OmenHsaClient.IntelSDKInitFailReason];
            var screenView = (StartupSanityCheckGA.ScreenView)gaData[0];
            var category = (StartupSanityCheckGA.Category)gaData[1];
            var label = (StartupSanityCheckGA.Label)gaData[2];

            // With a null view model the data is still looked up and cast, but nothing is tracked.
            sanityCheckVM?.TrackGaData(screenView, category, label);
        }
    }
}
