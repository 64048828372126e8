using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Logger;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Windows.Foundation;
using Windows.Management.Deployment;
using Windows.UI.Notifications;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Shared helpers: services, devices, cloning, processes, files, registry, toasts and UWP
    /// launching.
    /// </summary>
    public static partial class Utility
    {
        private const string SettingsKeyPath = @"SOFTWARE\IXVEVO\OMEN Ally\Settings";
        private const string OmenRootKeyPath = @"SOFTWARE\IXVEVO\OMEN Ally";

        public static ServiceStatus GetServiceStatus(string serviceName)
        {
            try
            {
                using (var service = ServiceController.GetServices().FirstOrDefault(s => string.Equals(s.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase)))
                {
                    if (service == null)
                    {
                        return ServiceStatus.NotExisting;
                    }
                    switch (service.Status)
                    {
                        case ServiceControllerStatus.Running:
                            return ServiceStatus.Running;
                        case ServiceControllerStatus.StartPending:
                            return ServiceStatus.StartPending;
                        default:
                            return ServiceStatus.Stoped;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"GetServiceStatus({serviceName}): {ex.Message}");
                return ServiceStatus.NotExisting;
            }
        }

        /// <summary>
        /// Looks the device up by PnP id (or name); error code 22 means it is disabled.
        /// </summary>
        public static DeviceStatus GetDeviceStatus(string deviceId)
        {
            try
            {
                var query = "SELECT PNPDeviceID, Name, ConfigManagerErrorCode FROM Win32_PnPEntity";
                using (var searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementObject device in searcher.Get())
                    {
                        var pnpId = device["PNPDeviceID"]?.ToString() ?? string.Empty;
                        var name = device["Name"]?.ToString() ?? string.Empty;
                        if (pnpId.IndexOf(deviceId, StringComparison.OrdinalIgnoreCase) >= 0
                            || string.Equals(name, deviceId, StringComparison.OrdinalIgnoreCase))
                        {
                            return Convert.ToUInt32(device["ConfigManagerErrorCode"] ?? 0u) == 22 ? DeviceStatus.Disabled : DeviceStatus.Enabled;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"GetDeviceStatus({deviceId}): {ex.Message}");
            }
            return DeviceStatus.NotExisting;
        }

        public static T JsonClone<T>(this T source)
        {
            if (source == null)
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        /// <summary>
        /// Full copy that keeps the runtime types and shared references of the object graph.
        /// </summary>
        public static T DeepClone<T>(this T source)
        {
            if (source == null)
            {
                return default(T);
            }
            var settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, typeof(T), settings), settings);
        }

        /// <summary>
        /// Starts the program elevated (runas). Returns true when it started and, if waited for,
        /// exited with 0.
        /// </summary>
        public static async Task<bool> LaunchWithAdmin(string fileName, string arguments, bool showWindow = false, bool waitForExit = false)
        {
            try
            {
                var startInfo = new ProcessStartInfo(fileName, arguments)
                {
                    UseShellExecute = true,
                    Verb = "runas",
                    WindowStyle = showWindow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden
                };
                using (var process = Process.Start(startInfo))
                {
                    if (process == null)
                    {
                        return false;
                    }
                    if (!waitForExit)
                    {
                        return true;
                    }
                    await Task.Run(() => process.WaitForExit()).ConfigureAwait(false);
                    return process.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LaunchWithAdmin({fileName}): {ex.Message}");
                return false;
            }
        }

        public static void WriteToBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {
            var json = JsonConvert.SerializeObject(objectToWrite);
            using (var stream = new FileStream(filePath, append ? FileMode.Append : FileMode.Create))
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(json);
            }
        }

        public static T ReadFromBinaryFile<T>(string filePath)
        {
            using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
            using (var reader = new BinaryReader(stream))
            {
                return JsonConvert.DeserializeObject<T>(reader.ReadString());
            }
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ConvertStringSecurityDescriptorToSecurityDescriptor(string stringSecurityDescriptor, uint stringSDRevision, out IntPtr securityDescriptor, out uint securityDescriptorSize);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool SetKernelObjectSecurity(IntPtr handle, uint securityInformation, IntPtr securityDescriptor);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LocalFree(IntPtr hMem);

        /// <summary>
        /// Denies other users' processes the right to terminate this process (DACL on the
        /// process object: full access for SYSTEM, administrators and the owner).
        /// </summary>
        public static Task ProtectProcess()
        {
            return Task.Run(() =>
            {
                const uint DACL_SECURITY_INFORMATION = 0x4;
                if (!ConvertStringSecurityDescriptorToSecurityDescriptor("D:P(D;;0x0001;;;WD)(A;;GA;;;SY)(A;;GA;;;BA)(A;;GA;;;OW)", 1, out var descriptor, out _))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                try
                {
                    if (!SetKernelObjectSecurity(Process.GetCurrentProcess().Handle, DACL_SECURITY_INFORMATION, descriptor))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }
                }
                finally
                {
                    LocalFree(descriptor);
                }
            });
        }

        public static bool IsACPluggedIn()
        {
            return System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Online;
        }

        public static void SendToast(string title, string content1, string content2 = null, string imagePath = null, ToastTag tag = ToastTag.Default, bool allowTimeOut = true,
            ToastButton[] toastButtons = null, ToastScenario toastScenario = ToastScenario.Default,
            TypedEventHandler<ToastNotification, object> toastActivatedCallback = null,
            TypedEventHandler<ToastNotification, ToastDismissedEventArgs> toastDismissedCallback = null,
            TypedEventHandler<ToastNotification, ToastFailedEventArgs> toastFailedCallback = null,
            string heroImagePath = null, string toastTag = null, string toastGroup = null, string remoteId = null, string launchString = null, int millisecondsTimeOffset = 0)
        {
            try
            {
                var builder = new ToastContentBuilder().AddText(title).AddText(content1);
                if (!string.IsNullOrEmpty(content2))
                {
                    builder.AddText(content2);
                }
                if (!string.IsNullOrEmpty(heroImagePath))
                {
                    builder.AddHeroImage(new Uri(heroImagePath));
                }
                ShowToast(builder, imagePath, tag, allowTimeOut, toastButtons, toastScenario, remoteId, toastTag, toastGroup, launchString, millisecondsTimeOffset,
                    toastActivatedCallback, toastDismissedCallback, toastFailedCallback);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"SendToast({tag}): {ex.Message}");
            }
        }

        /// <summary>
        /// Adds the logo, buttons, time stamp and scenario to the built text, sets tag, group, remote id,
        /// launch string and callbacks, and shows the toast.
        /// </summary>
        private static void ShowToast(ToastContentBuilder builder, string imagePath, ToastTag tag, bool allowTimeOut, ToastButton[] toastButtons, ToastScenario toastScenario,
            string remoteId, string toastTag, string toastGroup, string launchString, int millisecondsTimeOffset,
            TypedEventHandler<ToastNotification, object> toastActivatedCallback,
            TypedEventHandler<ToastNotification, ToastDismissedEventArgs> toastDismissedCallback,
            TypedEventHandler<ToastNotification, ToastFailedEventArgs> toastFailedCallback)
        {
            if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
            {
                builder.AddAppLogoOverride(new Uri(imagePath));
            }
            foreach (var button in toastButtons ?? new ToastButton[0])
            {
                builder.AddButton(button);
            }
            if (millisecondsTimeOffset != 0)
            {
                builder.AddCustomTimeStamp(DateTime.Now.AddMilliseconds(millisecondsTimeOffset));
            }
            builder.SetToastScenario(toastScenario);
            var content = builder.GetToastContent();
            if (!string.IsNullOrEmpty(launchString))
            {
                content.Launch = launchString;
            }
            var toast = new ToastNotification(content.GetXml())
            {
                Tag = toastTag ?? tag.ToString(),
                Group = toastGroup ?? tag.ToString()
            };
            if (!string.IsNullOrEmpty(remoteId))
            {
                toast.RemoteId = remoteId;
            }
            if (!allowTimeOut)
            {
                toast.ExpirationTime = null;
            }
            if (toastActivatedCallback != null) toast.Activated += toastActivatedCallback;
            if (toastDismissedCallback != null) toast.Dismissed += toastDismissedCallback;
            if (toastFailedCallback != null) toast.Failed += toastFailedCallback;
            ToastNotificationManagerCompat.CreateToastNotifier().Show(toast);
        }

        /// <summary>
        /// Removes the toast with this tag from the Action Center.
        /// </summary>
        public static void RemoveToastNotificationFromActionCenter(string tag)
        {
            try
            {
                ToastNotificationManagerCompat.History.Remove(tag);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"RemoveToastNotificationFromActionCenter({tag}): {ex.Message}");
            }
        }

        /// <summary>
        /// Overrides the settings' public properties with values stored under
        /// HKCU\SOFTWARE\IXVEVO\OMEN Ally\{featureName}, where a value of the same name exists.
        /// </summary>
        public static void ReadDataFromRegistry(object settings, string featureName)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(Path.Combine(OmenRootKeyPath, featureName)))
            {
                if (key == null || settings == null)
                {
                    return;
                }
                foreach (var property in settings.GetType().GetProperties().Where(p => p.CanWrite))
                {
                    var value = key.GetValue(property.Name);
                    if (value == null)
                    {
                        continue;
                    }
                    try
                    {
                        var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        property.SetValue(settings, type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error($"ReadDataFromRegistry({featureName}.{property.Name}): {ex.Message}");
                    }
                }
            }
        }

        public static bool IsUwpInstalled(string packageName)
        {
            try
            {
                return new PackageManager().FindPackagesForUser(string.Empty).Any(p => string.Equals(p.Id.Name, packageName, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"IsUwpInstalled({packageName}): {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Opens a protocol URI or shell path through Explorer.
        /// </summary>
        public static void CallUwpProtocol(string protocol)
        {
            try
            {
                using (Process.Start(new ProcessStartInfo("explorer.exe", protocol) { UseShellExecute = true })) { }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"CallUwpProtocol({protocol}): {ex.Message}");
            }
        }

        public static void LaunchUWPSettings(string scheme, string page)
        {
            CallUwpProtocol($"{scheme}:{page}");
        }

        public static void LaunchOCC(string arg)
        {
            CallUwpProtocol($"{LaunchOCCArgs.PROTOCOL_NAME}:{arg}");
        }

        /// <summary>
        /// "number unit" with one space, e.g. 1536 gives "1.5 KB".
        /// </summary>
        public static string ConvertBytes(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double size = bytes;
            var unit = 0;
            while (size >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return $"{Math.Round(size, 2).ToString(System.Globalization.CultureInfo.InvariantCulture)} {units[unit]}";
        }

        /// <summary>
        /// True when the application's main window sits on a secondary display.
        /// </summary>
        public static bool IsOnDraxScreen()
        {
            var window = System.Windows.Application.Current?.MainWindow;
            if (window == null)
            {
                return false;
            }
            var handle = new WindowInteropHelper(window).Handle;
            return handle != IntPtr.Zero && !System.Windows.Forms.Screen.FromHandle(handle).Primary;
        }

        public static RunProcessResult RunProcess(string fileName, string arguments)
        {
            var result = new RunProcessResult { ReturnCode = -1 };
            try
            {
                var startInfo = new ProcessStartInfo(fileName, arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (var process = Process.Start(startInfo))
                {
                    result.ConsoleOutput = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    result.ReturnCode = process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"RunProcess({fileName}): {ex.Message}");
            }
            return result;
        }

        public static List<T> GetLogicalChildCollection<T>(object parent) where T : DependencyObject
        {
            var children = new List<T>();
            if (parent is DependencyObject root)
            {
                CollectLogicalChildren(root, children);
            }
            return children;
        }

        private static void CollectLogicalChildren<T>(DependencyObject parent, List<T> children) where T : DependencyObject
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                if (child is T match)
                {
                    children.Add(match);
                }
                CollectLogicalChildren(child, children);
            }
        }

        /// <summary>
        /// Reads a JSON document embedded under the given manifest resource name, looked up in
        /// T's assembly first and then in the loaded assemblies.
        /// </summary>
        public static T GetCommonDataStructure<T>(string resourceName)
        {
            var assemblies = new[] { typeof(T).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies());
            foreach (var assembly in assemblies.Where(a => !a.IsDynamic))
            {
                using (var stream = assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream == null)
                    {
                        continue;
                    }
                    using (var reader = new StreamReader(stream))
                    {
                        return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// True when either the global or the China EULA acceptance is recorded for the user.
        /// </summary>
        public static bool HasUserAcceptedAnyCurrentEula()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(SettingsKeyPath))
            {
                if (key == null)
                {
                    return false;
                }
                return IsTrue(key.GetValue(CommonStr.EulaSubkeyValue)) || IsTrue(key.GetValue(CommonStr.EulaSubkeyCNValue));
            }
        }

        private static bool IsTrue(object value)
        {
            return value != null && (value.ToString() == "1" || string.Equals(value.ToString(), bool.TrueString, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Whether Windows lets this app show toasts.
        /// </summary>
        public enum NotificationSettingState
        {
            NotificationAllowed,
            NotificationBlockedForOghApp,
            NotificationBlockedForAllApps
        }

        /// <summary>
        /// Reads the toast setting Windows keeps for this app: blocked for the app alone, blocked
        /// for every app, or allowed. An unreadable setting counts as allowed.
        /// </summary>
        public static NotificationSettingState DetectNotificationBlockedSetting()
        {
            try
            {
                switch (ToastNotificationManagerCompat.CreateToastNotifier().Setting)
                {
                    case NotificationSetting.DisabledForApplication:
                        return NotificationSettingState.NotificationBlockedForOghApp;
                    case NotificationSetting.DisabledForUser:
                    case NotificationSetting.DisabledByGroupPolicy:
                        return NotificationSettingState.NotificationBlockedForAllApps;
                    default:
                        return NotificationSettingState.NotificationAllowed;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DetectNotificationBlockedSetting: {ex.Message}");
                return NotificationSettingState.NotificationAllowed;
            }
        }

        public static bool IsToastNotificationEnabled()
        {
            return DetectNotificationBlockedSetting() == NotificationSettingState.NotificationAllowed;
        }
    }
}
