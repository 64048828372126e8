/*
 * Static helpers for the firmware-update module. Trace logging tags each message with the calling
 * method, file and line. Other helpers hash an open file stream with SHA256, wait on an event
 * while the dispatcher keeps running, and keep a consent flag in the current user's registry.
 * Device names are looked up from two resource assemblies, with the manifest name as fallback. A
 * file can be downloaded into the temp folder while progress events are published. The registry
 * methods share the static _regPath, which each of them reopens.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;
using Microsoft.Win32;
using Prism.Events;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Threading;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities
{
    /// <summary>
    /// Common helper functions for Firmware update
    /// </summary>
    public class CommonHelper
    {
        /// <summary>
        /// Assembly and resource base names that GetDeviceExternalName tries in order: the menu
        /// module first, then the common UI.
        /// </summary>
        private const string MenuResourceDLL = "IXVEVO.Omen.Features.Services.Homepage.Menu.Module";
        private const string MenuResourceProperties = "IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Properties.Resources";
        private const string CommonResourceDLL = "IXVEVO.Omen.Core.UI.Common";
        private const string CommonResourceProperties = "IXVEVO.Omen.Core.UI.Common.Properties.Resources";
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER, created on demand by both registry methods;
        /// keyEulaAccepted is written by SetAllowNotificationReg and read by IsAllowNotification.
        /// </summary>
        private const string KeyPath = @"SOFTWARE\IXVEVO\OMEN Ally\FirmwareUpdate";
        private const string keyEulaAccepted = "IsEulaAccepted";
        /// <summary>
        /// Reassigned by each registry method, so it holds whichever key was opened last.
        /// </summary>
        private static RegistryKey _regPath;

        /// <summary>
        /// Log Error in Event Viewer
        /// </summary>
        /// <param name="message">Error Message</param>
        public static void TraceLogError(string message)
        {
            ((IXVEVO.Omen.Logger.Trace)OMENEventSource.Log).Error(GetLogFormat(message));
        }

        /// <summary>
        /// Log Information in Event Viewer
        /// </summary>
        /// <param name="message">information Message</param>
        public static void TraceLogInfo(string message)
        {
            ((IXVEVO.Omen.Logger.Trace)OMENEventSource.Log).Info(GetLogFormat(message));
        }

        /// <summary>
        /// used to calculate SHA256 code of the file
        /// </summary>
        /// <param name="fs">file path</param>
        /// <returns>SHA256 code</returns>
        public static string CalcSHA256(FileStream fs)
        {
            // A stream whose file no longer exists on disk is logged and gives null.
            bool isExisted = File.Exists(fs.Name);
            if (isExisted == false)
            {
                TraceLogError(fs.Name + " is not existed");
                return null;
            }

            using (SHA256 sha256 = SHA256.Create())
            {
                try
                {
                    // Rewinds so the whole file is hashed whatever was read before. "x2" gives
                    // lower-case hex, so byte 0xAB becomes "ab".
                    fs.Position = 0;
                    string filehash = string.Concat(sha256.ComputeHash(fs).Select(item => item.ToString("x2")));
                    return filehash;
                }
                catch (IOException ex)
                {
                    TraceLogError("I/O Exception: " + ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    TraceLogError("Access Exception: " + ex.Message);
                }
            }
            // Reached only after an I/O or access exception has been logged.
            return null;
        }

        /// <summary>
        /// wait for event in the thread
        /// </summary>
        /// <param name="eventHandle">Event handle</param>
        /// <param name="timeout">wait time</param>
        /// <returns>event result</returns>
        public static bool WaitForEvent(EventWaitHandle eventHandle, TimeSpan timeout)
        {
            // The wait runs on a separate thread while PushFrame pumps a nested dispatcher loop on
            // the caller. Setting Continue to false ends PushFrame, and only then is didWait read.
            // The result is true if the event was signalled within the timeout.
            bool didWait = false;
            var frame = new DispatcherFrame();

            new Thread(() =>
            {
                didWait = eventHandle.WaitOne(timeout);
                frame.Continue = false;
            }).Start();

            Dispatcher.PushFrame(frame);
            return didWait;
        }

        /// <summary>
        /// Checks if user has Accept EULA
        /// </summary>
        /// <returns></returns>
        public static bool IsEulaAccept()
        {
            // Delegates to the shared EULA check in the core utilities.
            return Utility.HasUserAcceptedAnyCurrentEula();
        }


        /// <summary>
        /// Set User consent for Allowing Firmware update notification
        /// </summary>
        public static void SetAllowNotificationReg()
        {
            // CreateSubKey opens the key, or creates it if missing, with write access. A bool
            // passed to SetValue is stored as the string "True".
            _regPath = Registry.CurrentUser.CreateSubKey(KeyPath, true);
            _regPath.SetValue(keyEulaAccepted, true);
        }

        /// <summary>
        /// Used to Check if Allow notification is true
        /// </summary>
        /// <returns>permission</returns>
        public static bool IsAllowNotification()
        {
            _regPath = Registry.CurrentUser.CreateSubKey(KeyPath, true);
            // Defaults to false when the value is missing. Convert.ToBoolean turns the stored
            // "True" back into true; text other than true or false throws FormatException.
            var userConsent = _regPath.GetValue(keyEulaAccepted, false);
            if(( userConsent != null ) && (Convert.ToBoolean(userConsent)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Formatted Log string for Trace
        /// </summary>
        /// <param name="message">message</param>
        /// <returns></returns>
        private static string GetLogFormat(string message)
        {
            // Frame 0 is this method and frame 1 is TraceLogError or TraceLogInfo, so frame 2 is
            // their caller. The file and line come from debug symbols; without them the file name
            // is null and the line is 0. The doubled braces print literally, giving for example "
            // {Firmware update module: msg} => Run => File.cs:42".
            var stackFrame = new System.Diagnostics.StackTrace(true).GetFrame(2);
            return string.Format(" {{Firmware update module: {0}}} => {1} => {2}:{3}",
                         message,
                         stackFrame.GetMethod().Name,
                         Path.GetFileName(stackFrame.GetFileName()),
                         stackFrame.GetFileLineNumber());
        }

        /// <summary>
        /// Use resource to get device name
        /// </summary>
        public static string GetDeviceExternalName(DeviceInformation device)
        {
            // Lookup order: menu resources, then common resources, then the manifest name; an
            // empty resource key skips both resource lookups.
            var externalName = "";
            if (!string.IsNullOrEmpty(device.ExternalNameResourceKey))
            {
                externalName = GetResourceString(MenuResourceDLL, MenuResourceProperties, device.ExternalNameResourceKey);
                if (string.IsNullOrEmpty(externalName))
                {
                    externalName = GetResourceString(CommonResourceDLL, CommonResourceProperties, device.ExternalNameResourceKey);
                }
            }

            if (string.IsNullOrEmpty(externalName))
            {
                return device.ExternalNameFromManifest;
            }

            return externalName;
        }

        /// <summary>
        /// Use resource to get string
        /// </summary>
        /// <param name="assemblyName">DLL name</param>
        /// <param name="baseName">full resource name space</param>
        /// <param name="resourceName">resource name</param>
        /// <returns>Resource string</returns>
        private static string GetResourceString(string assemblyName, string baseName, string resourceName)
        {
            // Assembly.Load is outside the try, so a load failure reaches the caller. A missing
            // key makes GetString return null, which GetDeviceExternalName treats like an empty
            // string.
            var asm = Assembly.Load(assemblyName);
            var rm = new ResourceManager(baseName, asm);
            try
            {
                return rm.GetString(resourceName);
            }
            catch(Exception ex)
            {
                TraceLogInfo("Failed to get resource string "+resourceName+" from assembly "+ assemblyName + " namespace "+baseName+ ", exception: "+ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Try to delete file
        /// </summary>
        /// <param name="filePath">file oath</param>
        public static void TryDeleteFile(string filePath)
        {
            // Deletes only an existing file; a failure from Delete, such as a locked file, reaches
            // the caller.
            if(File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// Try to download file from URL
        /// </summary>
        /// <param name="downloadURL">download URL</param>
        /// <returns>File Stream</returns>
        public static async System.Threading.Tasks.Task<FileStream> TryDownloadFile(string downloadURL, string uniqueId, IEventAggregator ea)
        {
            // Null is returned when there is no internet connection or on any exception. Otherwise
            // the result is a stream on the downloaded file, or null if no file was written.
            FileStream fsDownloadFile = null;
            try
            {
                if (!Networking.IsInternetAvailable)
                {
                    return null;
                }

                Uri uri = new Uri(downloadURL);
                // The local name is the last segment of the URL path in a fixed temp subfolder: a
                // URL ending in /a/fw.bin is saved as fw.bin in that folder.
                var localFileFolder = Path.Combine(Path.GetTempPath(), "HpOmen");

                var _fileName = Path.GetFileName(uri.LocalPath);
                string localFilePath = Path.Combine(localFileFolder, _fileName);

                Directory.CreateDirectory(localFileFolder);

                // An old file of the same name is removed first, so the Exists check after the
                // download reflects only this download.
                if (File.Exists(localFilePath))
                {
                    File.Delete(localFilePath);
                }

                using (var client = new HttpClientHelper(downloadURL, localFilePath, false))
                {
                    // Each progress report is logged. When an aggregator is given, it also
                    // publishes a (Download, uniqueId, percent) tuple on
                    // ProgressUpdateChangeEvent.
                    client.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                    {
                        TraceLogInfo("TryDownloadFile progress: " + progressPercentage.Value.ToString());
                        if (ea != null)
                        {
                            Tuple <ProgressMode, string, int> message = new Tuple<ProgressMode, string, int>(ProgressMode.Download, uniqueId, (int)progressPercentage);
                            ea.GetEvent<ProgressUpdateChangeEvent>().Publish(message);
                        }
                    };
                    await client.StartDownload();
                }

                if (File.Exists(localFilePath))
                {
                    // The stream is opened for read and write with sharing allowed; the caller
                    // owns it and must dispose it.
                    fsDownloadFile = new FileStream(localFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                }
            }
            catch (Exception ex)
            {
                ((IXVEVO.Omen.Logger.Trace)OMENEventSource.Log).Error("TryDownloadFile exception: " + ex.Message);
                // The error is logged straight to the event source, without the caller location
                // that TraceLogError would add.
                return null;
            }
            return fsDownloadFile;
        }
    }
}
