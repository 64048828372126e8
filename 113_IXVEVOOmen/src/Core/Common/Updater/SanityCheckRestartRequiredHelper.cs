/*
 * Marks pending restarts with named RunOnce values whose data is the time they were written, and
 * decides whether such a mark is still waiting for a reboot. It does this by comparing that time
 * with the system's last boot time read through WMI. WriteFlagtoRunOnce stores DateTime.Now.Ticks
 * as the value data, and CheckRebootRegExist reads it back through reg.exe and treats a mark
 * written before the last boot as no longer pending. Both methods refuse key names that would
 * break the quoting on the reg.exe command line.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Text;

namespace IXVEVO.Omen.Core.Common.Updater
{
    public class SanityCheckRestartRequiredHelper
    {
        // registry name
        public const string REBOOT_LATER_KEY_NAME_VALIDATION    = "OghServiceInstallRebootLater";
        public const string REBOOT_LATER_KEY_NAME_DRIVERDETECT  = "OghSDKUpdateRebootLater";
        public const string REBOOT_LATER_KEY_NAME_STARTUPSANITY = "OmenSDKInstallRebootLater";
        public const string REBOOT_LATER_KEY_NAME_GRAPHICSSWITCHER = "GraphicsSwitcherRebootLater";

        // last reboot time
        private static DateTime? _lastRebootTime;
        /// <summary>
        /// Queried once and cached for the life of the process. If the WMI query throws, the error
        /// is logged, the field stays null and the next access tries again. When several objects
        /// match, the boot time of the last one read is kept.
        /// </summary>
        private static DateTime? LastRebootTime
        {
            get
            {
                if (_lastRebootTime == null)
                {
                    try
                    {
                        using (ManagementObjectSearcher mos = new ManagementObjectSearcher(new SelectQuery("Win32_OperatingSystem", "Status=\"OK\"")))
                        {
                            string lastRebootTime = string.Empty;
                            foreach (ManagementObject mo in mos.Get())
                            {
                                lastRebootTime = mo["LastBootUpTime"].ToString();
                            }
                            _lastRebootTime = ManagementDateTimeConverter.ToDateTime(lastRebootTime);
                        }
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("SanityCheckRestartRequiredHelper[LastRebootTime]:  " + ex.Message);
                    }
                }

                return _lastRebootTime;
            }
        }

        private static bool IsValidKeyName(string keyName)
        {
            // The name is wrapped in double quotes on the reg.exe command line, so an empty name
            // or one holding a quote or backslash is refused. For example, OghSDKUpdateRebootLater
            // passes, while a name such as a\b fails.
            return !string.IsNullOrEmpty(keyName) && keyName.IndexOfAny(new[] { '"', '\\' }) < 0;
        }

        public static bool CheckRebootRegExist(string keyName)
        {
            if (!IsValidKeyName(keyName))
            {
                return false;
            }

            // Check if reg value existing
            string arguments = @"query HKCU\SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce /v """ + keyName + @"""";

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

            if (output.ToString().Contains(keyName))
            {
                // check timestamp
                string[] outputDatas = output.ToString().Split(' ');
                string ticks = outputDatas[outputDatas.Length - 1].Trim();

                // Without a boot time or a data token the timestamp comparison is skipped, and the
                // mark counts as still pending.
                if (LastRebootTime != null && !string.IsNullOrEmpty(ticks))
                {
                    Int64 runOnceTimestampTicks = Convert.ToInt64(ticks);
                    DateTime runOnceTimestamp = new DateTime(runOnceTimestampTicks);

                    // Check runOnce time vs system reboot time
                    // if original runOnce timestamp is later than system reboot time, means still need waiting for system reboot
                    // if original runOnce timestamp is earlier than system reboot time, means system was reboot, SDK update does not take effect yet, need to do update again
                    // value e.g. 11/6/2019 5:18:23 AM
                    double totalSeconds = (LastRebootTime.Value - runOnceTimestamp).TotalSeconds;
                    OMENEventSource.Log.Info(string.Format("SanityCheckRestartRequiredHelper[CheckRebootRegExist]: runOnce time = {0}, last system reboot time = {1}, totalSeconds = {2}", runOnceTimestamp.ToString(), LastRebootTime.ToString(), totalSeconds));

                    // A positive difference means the system booted after the mark was written.
                    // For example, a mark written at 10:00 and a boot at 11:00 give 3600 seconds,
                    // so false is returned. A mark written after the boot gives a negative value,
                    // and true is returned.
                    if (totalSeconds > 0)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public static void WriteFlagtoRunOnce(string keyName)
        {
            if (!IsValidKeyName(keyName))
            {
                return;
            }

            // The data is the current local time in ticks, the form CheckRebootRegExist turns back
            // into a time with new DateTime(ticks); /f overwrites an earlier mark of the same name
            // and refreshes its time.
            string arguments = string.Format("add HKCU\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce /v \"{0}\" /t REG_SZ /d \"{1}\" /f", keyName, DateTime.Now.Ticks);

            Process process  = new Process
            {
                StartInfo    = new ProcessStartInfo
                {
                    FileName = "reg.exe",
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                }
            };
            // Waiting for exit means a CheckRebootRegExist call made right afterwards already sees
            // the new value.
            process.Start();
            process.WaitForExit();
        }
    }
}
