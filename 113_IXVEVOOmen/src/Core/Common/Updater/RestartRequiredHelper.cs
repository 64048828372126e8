/*
 * Turns a flag file left in a package cache folder into a per-user RunOnce registry marker, and
 * reports whether that marker is still present so callers can tell a restart is pending.
 * CheckUpdatedFlag consumes the file once and writes the marker through reg.exe before deleting
 * the file. CheckRebootRegExist later queries the marker, which Windows clears when it processes
 * RunOnce at the next sign-in. A separate "don't show again" choice is kept as JSON text under the
 * updater key in HKCU.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Core.Common.Updater
{
    public class RestartRequiredHelper
    {
        /// <summary>
        /// Value name used for the RunOnce marker; CheckRebootRegExist searches reg.exe output for
        /// this same text.
        /// </summary>
        private static readonly string _restartRequiredRegName = "OGH_Reboot_Required";
        private static readonly string _updatedFileName = "UpdatedFlag";
        private static readonly string _updaterRegKey = "SOFTWARE\\IXVEVO\\OMEN Ally\\StoreUpdate";
        private static readonly string _dontShowAgainRegName = "RestartDontShowAgainFlag";

        public static bool CheckUpdatedFlag()
        {
            // %userprofile%\AppData\Local\Packages\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\LocalCache
            string cacheFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) +
                                              "\\AppData\\Local\\" +
                                              "Packages\\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\\" +
                                              "LocalCache";
            string updatedFilePath =  Path.Combine(cacheFolderPath, _updatedFileName);

            // The file is deleted after the marker is written, so only the first call after the
            // file appears returns true; later calls return false even while the marker still
            // exists.
            if (File.Exists(updatedFilePath))
            {
                OMENEventSource.Log.Info("Write " + _restartRequiredRegName+ " in REG.");

                WriteFlagtoRunOnce();

                File.Delete(updatedFilePath);

                return true;
            }

            return false;
        }

        public static bool CheckRebootRegExist()
        {
            // Check if reg value existing
            string arguments = @"query HKCU\SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce /v " + _restartRequiredRegName;

            // Standard output is redirected so the query result can be read back; the check is a
            // plain substring match of the value name against what reg.exe printed there.
            Process process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "reg.exe",
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                }
            };
            process.Start();
            process.WaitForExit();

            var output = new StringBuilder();
            output.Append(process.StandardOutput.ReadToEnd());

            if (output.ToString().Contains(_restartRequiredRegName))
            {
                return true;
            }

            return false;
        }

        public static bool CheckDontShowAgainReg()
        {
            // Defaults to false: if the value was never written or cannot be parsed,
            // LoadFromLocalRegistry leaves it as it is.
            var result = false;
            LoadFromLocalRegistry(_dontShowAgainRegName, ref result);

            return result;
        }

        public static void WriteDontShowAgainReg(bool status)
        {
            SaveToLocalRegistry(_dontShowAgainRegName, status);
        }

        private static void WriteFlagtoRunOnce()
        {
            string arguments = "add " + @"HKCU\SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce" +
                                        " /v " + _restartRequiredRegName +
                                        " /t " + "REG_SZ" +
                                        " /d " + "\"\"" +
                                        " /f";

            // Waiting for reg.exe makes the marker exist before CheckUpdatedFlag deletes the flag
            // file; when Process.Start returns null there is nothing to wait on. /f overwrites an
            // existing value without prompting, and the data is an empty string.
            Process process = Process.Start("reg.exe", arguments);
            if (process != null)
            {
                process.WaitForExit();
            }
        }

        private static void SaveToLocalRegistry(string regName, object regValue)
        {
            // CreateSubKey opens the key or creates it when absent; the value is stored as JSON
            // text, so true is saved as the string true.
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(_updaterRegKey))
            {
                // Save to Local Registry
                rk.SetValue(regName, JsonConvert.SerializeObject(regValue));
                rk.Close();
            }
        }

        private static void LoadFromLocalRegistry<T>(string regName, ref T regValue)
        {
            // Load from Local Registry
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(_updaterRegKey))
            {
                // A missing or non-string value gives null, which leaves regValue as the caller
                // passed it in; text that fails to parse as JSON is logged and also leaves it
                // unchanged.
                var registry = rk.GetValue(regName) as string;
                rk.Close();
                try
                {
                    if (registry != null)
                    {
                        regValue = JsonConvert.DeserializeObject<T>(registry);
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Info("[RestartRequiredHelper] LoadFromRegistry: " + ex.Message);
                }
            }
        }
    }
}
