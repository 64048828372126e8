/*
 * Registers a fixed set of system tweaks on first use, each with an optional support check and
 * with boost and resume actions, then applies or reverts them by name. CheckInitialFeature builds
 * the enabled and disabled tables once. Boost, OnlyBoostMemory and DoProfileChanged run boost
 * actions and record the names in a shared cache; Resume and DoProfileChanged later run the
 * matching resume actions from that cache. The tweaks stop or start the update service and edit
 * registry values, toggle a firewall rule group through netsh, clear clipboard history, set a
 * keyboard-hook flag and call other optimizer classes. Failures are mostly logged through the
 * event source rather than rethrown.
 */
using GameBoosterLib.CoreAffinity;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Logger;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;

namespace GameBoosterLib.SystemOptimizer
{
    public class SystemAPI
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool EmptyClipboard();

        /// <summary>
        /// Receives the name of each supported feature as it is registered.
        /// </summary>
        private static Stack<string> TurnToEnable = new Stack<string>();
        /// <summary>
        /// Stays null until CheckInitialFeature fills it, so the null check there also marks
        /// whether setup has run. Only features whose support check passed, or that have no check,
        /// end up here.
        /// </summary>
        private static Dictionary<string, BoostItem> _featureEnable = null;
        /// <summary>
        /// Holds features whose support check failed or threw. Boost, Resume and DoProfileChanged
        /// look only at the enabled table, so nothing in this table is ever run.
        /// </summary>
        private static Dictionary<string, BoostItem> _featureDisable = new Dictionary<string, BoostItem>();

        /// <summary>
        /// Names that were boosted and not yet resumed, in the order they were boosted. Boost,
        /// OnlyBoostMemory, Resume and DoProfileChanged all read or change this list.
        /// </summary>
        private static List<string> _systemFeatureBoostCache = new List<string>();
        /// <summary>
        /// Runs the one-time setup first, so support checks happen on the first call. It then
        /// returns every name of SystemFeatureList, whether or not that feature turned out to be
        /// supported.
        /// </summary>
        public static List<string> GetSystemFeatures()
        {
            CheckInitialFeature();
            return Enum.GetNames(typeof(SystemFeatureList)).ToList();
        }

        private static void CheckInitialFeature()
        {
            // Setup runs only while the table is null, so later calls skip it and the support
            // checks are not repeated.
            if (_featureEnable == null)
            {
                OMENEventSource.Log.Info("SystemAPI CheckInitialFeature Start");
                _featureEnable = new Dictionary<string, BoostItem>();

                AddFeature(SystemFeatureList.Clipboard.ToString(), null, () => ClearCLipboard(), null);
                AddFeature(SystemFeatureList.Memory.ToString(), null, () => MemoryOptimizer.Boost(), null);
                AddFeature(SystemFeatureList.Processor.ToString(), ProcessorOptimizer.CheckSupport,
                    () => ProcessorOptimizer.Boost(),
                    () => ProcessorOptimizer.Resume());
                AddFeature(SystemFeatureList.AutomaticUpdate.ToString(), null, () => TurnOffWindowsUpdate(true), () => TurnOffWindowsUpdate(false));
                AddFeature(SystemFeatureList.FilePrintSharing.ToString(), null, () => TurnOffFilePrintingSharing(true), () => TurnOffFilePrintingSharing(false));
                AddFeature(SystemFeatureList.WindowsHotkey.ToString(), null, () => TurnOffWindowsHotkey(true), () => TurnOffWindowsHotkey(false));
                AddFeature(SystemFeatureList.CoreAffinity.ToString(), CoreAffinityCheck.CheckSupport, () => CoreAffinityManager.Boost(false), () => CoreAffinityManager.Resume(false));
                AddFeature(SystemFeatureList.DVR.ToString(), null, () => GameDVROptimizer.Boost(), () => GameDVROptimizer.Restore());

                // The header goes in with Append, so the first "| enable" entry sits on the same
                // log line as the header and each later entry goes on its own line.
                StringBuilder sb = new StringBuilder();
                sb.Append("SystemAPI 1st-CheckInitialFeature feature supports : ");

                foreach (string k in _featureEnable.Keys)
                {
                    sb.AppendLine($"| enable  : {k}");
                }


                foreach (string k in _featureDisable.Keys)
                {
                    sb.AppendLine($"| disable : {k}");
                }

                OMENEventSource.Log.Info(sb.ToString());

            }
        }

        /// <summary>
        /// Sorts one feature into the enabled or disabled table. The support check returns a Task
        /// and is waited on synchronously with Result, so setup blocks until every check has
        /// finished.
        /// </summary>
        private static void AddFeature(string name, Func<Task<bool>> checkSupportAction, Action boost, Action resume)
        {
            bool isSupport = true;
            if (checkSupportAction != null)
            {
                // The feature counts as unsupported until the check returns. If the check throws,
                // the error is logged and the feature is added to the disabled table.
                isSupport = false;
                try
                {
                    isSupport = checkSupportAction().Result;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("System  CheckSupport  API Item " + name + " Exception : " + e.Message);
                }
            }

            BoostItem item = new BoostItem { Name = name, IsSupport = isSupport, Boost = boost, Resume = resume, Check = checkSupportAction };

            UpdateFeatureCache(name, item, isSupport);
        }

        /// <summary>
        /// On a duplicate name the first registration is kept, because both tables add a name only
        /// when it is not already a key.
        /// </summary>
        private static void UpdateFeatureCache(string name, BoostItem item, bool isSupport)
        {
            if (isSupport)
            {
                TurnToEnable.Push(name);
                if (!_featureEnable.ContainsKey(name))
                {
                    _featureEnable.Add(name, item);
                }
            }
            else
            {
                if (!_featureDisable.ContainsKey(name))
                {
                    _featureDisable.Add(name, item);
                }
            } // end if
        }

        [SuppressMessage("Trace Action", "System CheckSupport API")]
        public static void ClearCLipboard()
        {
            // Clears the clipboard history on a new thread set to single-threaded apartment, which
            // clipboard calls need. Join blocks the caller until the work is done.
            Thread thread = new Thread(() => Clipboard.ClearHistory());
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        [SuppressMessage("Trace Action", "System OnOffFilePrintingSharing API")]
        private static void TurnOffFilePrintingSharing(bool off)
        {
            // The argument string ends with the switch. For example, off = true gives "...new
            // enable=No", and off = false gives "...new enable=Yes".
            string netshCommand = "advfirewall firewall set rule group=\"File and Printer Sharing\" new enable=";
            netshCommand += off ? "No" : "Yes";
            try
            {
                ProcessStartInfo pinfo = new ProcessStartInfo("netsh", netshCommand)
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                // The call waits for netsh to exit, so the firewall change has finished before the
                // method returns. A failure to start the process is caught and logged.
                Process process = Process.Start(pinfo);
                process.WaitForExit();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("System  OnOffFilePrintingSharing  API  Exception : " + e.Message);
            }
        }

        // Turn off Windows Update
        [SuppressMessage("Trace Action", "System OnOffWindowsUpdate API")]
        public static void TurnOffWindowsUpdate(bool off)
        {
            // The service step and the registry step sit in separate try blocks, so a failure in
            // one is logged and the other still runs.
            ServiceController sc = new ServiceController("wuauserv");

            // 60 * 1000 ms is a 60-second limit on each status wait. If the service does not reach
            // the wanted state in time, WaitForStatus throws, and the exception is caught and
            // logged below.
            TimeSpan timeout = TimeSpan.FromMilliseconds(60 * 1000);
            try
            {
                if (off)
                {
                    // The service is stopped only if it is running. The wait afterwards still
                    // confirms the Stopped state, even when the service was already stopping.
                    if (sc != null && sc.Status == ServiceControllerStatus.Running)
                    {
                        sc.Stop();
                    }
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    sc.Close();
                }
                else
                {
                    if (sc != null && sc.Status != ServiceControllerStatus.Running)
                    {
                        sc.Start();
                    }
                    sc.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    sc.Close();
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("System  OnOffWindowsUpdate  API  Exception : " + e.Message);
            }
            try
            {
                RegistryKey HKLM = Registry.LocalMachine;
                // When turning off, both AutoDownload values are written and each key is created
                // if it is missing. When turning back on, the policy value is deleted and the
                // second value is set to 4.
                RegistryKey rkWUno = HKLM.OpenSubKey(@"SOFTWARE\Policies\Microsoft\WindowsStore", true);

                if (off)
                {
                    if (rkWUno == null)
                    {
                        rkWUno = HKLM.CreateSubKey(@"SOFTWARE\Policies\Microsoft\WindowsStore", true);
                    }

                    rkWUno.SetValue("AutoDownload", "00000002", RegistryValueKind.DWord);
                }
                else
                {
                    if (rkWUno.GetValue("AutoDownload", null) != null)
                    {
                        rkWUno.DeleteValue("AutoDownload", false);
                    }
                }
                // The same variable is reused for the second key. The first key's handle is not
                // disposed before it is overwritten.
                rkWUno = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsStore\WindowsUpdate", true);


                if (off)
                {
                    if (rkWUno == null)
                    {
                        rkWUno = HKLM.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsStore\WindowsUpdate", true);
                    }
                    rkWUno.SetValue("AutoDownload", "00000002", RegistryValueKind.DWord);
                }
                else
                {
                    // The stored value is compared as text. An existing DWord 4 gives "4", so it
                    // is left as it is, and any other value is overwritten.
                    if (rkWUno.GetValue("AutoDownload", null).ToString() != "4")
                    {//Value 4 = Auto download and schedule the install (default setting)
                        rkWUno.SetValue("AutoDownload", "00000004", RegistryValueKind.DWord);
                    }
                }
                rkWUno.Dispose();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("System  OnOffWindowsUpdate  API  Exception : " + e.Message);
            }
        }

        [SuppressMessage("Trace Action", "System OnOffWindowsUpdate API")]
        public static void TurnOffWindowsHotkey(bool off)
        {
            // Only the WinKeyDisable flag on the keyboard hook is changed here; no hook is
            // installed or removed.
            if (off)
            {
                // Turn off Windows key on keyboard
                WindowsHotkey.KeyboardHook.WinKeyDisable = true;
           
            }
            else
            {
                // Turn on Windows key on keyboard
                WindowsHotkey.KeyboardHook.WinKeyDisable = false;
            }
        }
        /// <summary>
        /// With true, the ToastEnabled value is written and the key is created if it is absent.
        /// With false, the value is deleted if present. In both cases the method then restarts the
        /// matching services.
        /// </summary>
        [SuppressMessage("Trace Action", "System OnOffPushNotification API")]
        private static void OnOffPushNotification(bool OnOff)
        {
            try
            {
                RegistryKey HKCU = Registry.CurrentUser;
                RegistryKey rkWUno = HKCU.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\PushNotifications", true);

                if (OnOff)
                {
                    if (rkWUno == null)
                    {
                        rkWUno = HKCU.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\PushNotifications", true);
                    }

                    rkWUno.SetValue("ToastEnabled", "00000000", RegistryValueKind.DWord);
                }
                else
                {
                    if (rkWUno.GetValue("ToastEnabled", null) != null)
                    {
                        rkWUno.DeleteValue("ToastEnabled", false);
                    }
                }

                RestartService("WpnUserService");

                rkWUno.Dispose();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("System  OnOffPushNotification  API  Exception : " + e.Message);
            }
        }
        /// <summary>
        /// Restarts every running service whose name contains trg_srv, ignoring case. A substring
        /// match means names with extra text appended also match. Stopped services are left
        /// stopped.
        /// </summary>
        [SuppressMessage("Trace Action", "System RestartService API")]
        private static void RestartService(string trg_srv)
        {
            TimeSpan timeout = TimeSpan.FromMilliseconds(60 * 1000);
            ServiceController[] scServices;
            scServices = ServiceController.GetServices();

            foreach (ServiceController scTemp in scServices)
            {
                // Each service has its own try block, so a failed stop, start or timeout on one
                // service is logged and the loop goes on with the next.
                try
                {
                    if (scTemp.ServiceName.IndexOf(trg_srv, StringComparison.OrdinalIgnoreCase) >= 0 && scTemp.Status == ServiceControllerStatus.Running)
                    {
                        scTemp.Stop();
                        scTemp.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                        scTemp.Start();
                        scTemp.WaitForStatus(ServiceControllerStatus.Running, timeout);
                        scTemp.Close();
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("System  RestartService  API  Exception : " + e.Message);
                }
            }
        }

        /// <summary>
        /// Boosts each listed name that is in the enabled table, except Memory, which only
        /// OnlyBoostMemory runs. A name goes into the cache only if its Boost did not throw. For
        /// example, ["Memory", "DVR", "Unknown"] runs just DVR and appends a line such as " | 12 :
        /// DVR" for 12 ms. The result is true even when single items fail; it is false only if the
        /// loop itself throws, for example on a null list or a null sb.
        /// </summary>
        public static bool Boost(List<string> systemFeatureColleciton, StringBuilder sb)
        {
            bool retVal = false;

            CheckInitialFeature();

            try
            {
                foreach (string featureName in systemFeatureColleciton)
                {
                    if (_featureEnable.ContainsKey(featureName) && featureName != SystemFeatureList.Memory.ToString())
                    {
                        Stopwatch timer = new Stopwatch();
                        timer.Start();

                        try
                        {
                            _featureEnable[featureName].Boost?.Invoke();
                            _systemFeatureBoostCache.Add(featureName);
                        }
                        catch (Exception e)
                        {
                            OMENEventSource.Log.Error("System  Boost  API Item " + featureName + " Exception : " + e.Message);
                        }

                        timer.Stop();
                        sb.AppendLine(" | " + timer.ElapsedMilliseconds.ToString() + " : " + featureName);
                    } // no memory
                } // end foreach

                retVal = true;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("System  Boost  API  Exception : " + e.Message);
            }
            return retVal;
        }

        // for memory trace
        [SuppressMessage("Trace Action", "System Boost API")]
        [ExcludeFromCodeCoverage]
        public static void OnlyBoostMemory(StringBuilder sb)
        {
            // CheckInitialFeature is not called here, so the table must already be filled by
            // GetSystemFeatures or Boost. If it is not, the lookup throws inside the try, the
            // error is logged and Memory is not cached.
            string memoryFeatureName = SystemFeatureList.Memory.ToString();

            Stopwatch timer = new Stopwatch();
            timer.Start();

            try
            {
                _featureEnable[memoryFeatureName].Boost?.Invoke();
                _systemFeatureBoostCache.Add(memoryFeatureName);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("System  Boost  API Item " + memoryFeatureName + " Exception : " + e.Message);
            }

            timer.Stop();
            sb.AppendLine(" | " + timer.ElapsedMilliseconds.ToString() + " : " + memoryFeatureName);
        }

        /// <summary>
        /// Reverts whatever the cache holds and writes a count line followed by one timing line per
        /// item. If nothing was boosted, only "TOTAL IN CACHE 0" is written. The result is false
        /// only if the loop itself throws, and in that case the cache is kept.
        /// </summary>
        public static bool Resume(StringBuilder sb)
        {
            bool retVal = false;

            try
            {
                sb.AppendLine($"TOTAL IN CACHE {_systemFeatureBoostCache.Count}");
                // Items are resumed in the order they were boosted. Memory and Clipboard have a
                // null Resume, so for them only a timing line is written. The cache is cleared
                // only if the whole loop finishes. An item whose Resume throws is logged and the
                // loop goes on with the next item.
                foreach (string featureName in _systemFeatureBoostCache)
                {
                    Stopwatch timer = new Stopwatch();
                    timer.Start();
                    if (_featureEnable.ContainsKey(featureName))
                    {
                        try
                        {
                            _featureEnable[featureName].Resume?.Invoke();
                        }
                        catch (Exception e)
                        {
                            OMENEventSource.Log.Error("System  Resume  API Item " + featureName + " Exception : " + e.Message);
                        }
                    }

                    timer.Stop();
                    sb.AppendLine(" | " + timer.ElapsedMilliseconds.ToString() + " " + featureName.ToString());
                }

                retVal = true;
                _systemFeatureBoostCache?.Clear();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("System  Resume  API  Exception : " + e.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Brings the cache in line with a new profile. Cached names missing from the new list are
        /// resumed and removed, then new names not yet cached are boosted and added. For example,
        /// cache [Processor, DVR] with new list [DVR, WindowsHotkey] resumes Processor and boosts
        /// WindowsHotkey, leaving [DVR, WindowsHotkey]. Unlike Boost, this method does not skip
        /// Memory.
        /// </summary>
        public static bool DoProfileChanged(List<string> newProfileBoostFeatures)
        {
            bool retVal = false;

            try
            {
                // The loop runs over a copy because entries are removed from the cache inside it.
                // Removing from a List while a foreach is running over it would throw.
                foreach (string currentBoostFeature in _systemFeatureBoostCache.ToList())
                {
                    if (!newProfileBoostFeatures.Contains(currentBoostFeature))
                    {
                        if (_featureEnable.ContainsKey(currentBoostFeature))
                        {
                            // There is no per-item try here, so an exception from a Resume or
                            // Boost call jumps to the outer catch. The remaining changes are then
                            // skipped and false is returned.
                            _featureEnable[currentBoostFeature].Resume?.Invoke();
                        }
                        OMENEventSource.Log.Info("SystemAPI DoProfileChanged Remove " + currentBoostFeature + " from Boost List");
                        _systemFeatureBoostCache.Remove(currentBoostFeature);
                    }
                }

                foreach (string newBoostFeature in newProfileBoostFeatures)
                {
                    if (!_systemFeatureBoostCache.Contains(newBoostFeature))
                    {
                        if (_featureEnable.ContainsKey(newBoostFeature))
                        {
                            _featureEnable[newBoostFeature].Boost?.Invoke();
                        }
                        OMENEventSource.Log.Info("SystemAPI DoProfileChanged Add " + newBoostFeature + " from Boost List");
                        // The name is cached even when it is not in the enabled table, so it is
                        // listed as boosted without any action having run.
                        _systemFeatureBoostCache.Add(newBoostFeature);
                    }
                }
                retVal = true;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("SystemAPI DoProfileChanged exception : " + e.Message);
            }

            // The resulting boost list is logged whether or not the update succeeded.
            foreach (string item in _systemFeatureBoostCache)
            {
                OMENEventSource.Log.Info("SystemAPI DoProfileChanged Boost item: " + item);
            }
            return retVal;
        }
    }
}
