/*
 * Checks whether the device model and Windows build qualify for lighting support, and whether a
 * lighting driver at or above a minimum version is installed. IsDriverSupport combines the
 * device-type check with the OS build check, and each check logs its result. IsDriverInstalled
 * requires the driver file to exist and compares the driver version reported by WMI. The file and
 * OS checks catch their errors, log them and answer false.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using System;
using System.IO;
using System.Management;
using Microsoft.Win32;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Logger;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public class WindowsLightingUtility
    {
        const string WINDOS_LIGHTING_BUILD = "22621.2361";
        const string OMEN_LIGHTING_DRIVER_VERSION = "10.26.22.336";


        public static bool IsDriverInstalled()
        {

            // Check OMENLighting.sys version on C:\Windows\System32\drivers
            try
            {
#pragma warning disable 612
                // The driver file is expected in the drivers folder under the system directory,
                // and any exception is logged and treated as not installed.
                if (CheckFileVersion(Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\drivers\\OMENLighting.sys", OMEN_LIGHTING_DRIVER_VERSION))
#pragma warning restore 612
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("WindowsLightingHelper IsDriverInstalled() Exception =" + ex.Message);
            }

            return false;
        }

        private static bool CheckFileVersion(string filePath, string targetVersion)
        {
            bool result = false;

            try
            {

                // A missing file returns false without querying WMI.
                if (File.Exists(filePath))  // does OMENLightingDriver installed ?
                {
                    // get installed version
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPSignedDriver WHERE DeviceName = 'OMEN Lighting'");
                    foreach (ManagementObject driver in searcher.Get())
                    {
                        Version installedVersion = new Version(driver["DriverVersion"].ToString());
                        Version targetVersionObject = new Version(targetVersion);
                        result = installedVersion >= targetVersionObject;
                        break;
                    }
                    OMENEventSource.Log.Info(string.Format("WindowsLightingHelper CheckFileVersion(), match result = {0}", result));
                }
                else
                {
                    OMENEventSource.Log.Info("WindowsLightingHelper CheckFileVersion(), file not exist");
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("WindowsLightingHelper CheckFileVersion() Exception = " + ex.Message);
            }

            return result;
        }

        public static bool IsDriverSupport()
        {
            var res = false;
            // The non-short-circuit & runs both checks even when the first fails, so both results
            // are logged.
            res = IsDeviceSupport() & IsOSSupport();

            OMENEventSource.Log.Info($"WindowsLightingUtility IsDriverSupport: {res}");
            // record the support info
            return res;
        }

        public static bool IsDeviceSupport()
        {
            var res = false;
            // Only these three device types count as supported, and every other type gives false.
            if(DeviceModel.DeviceType == DeviceEnums.DeviceType.OMEN16
                || DeviceModel.DeviceType == DeviceEnums.DeviceType.OMEN17
                || DeviceModel.DeviceType == DeviceEnums.DeviceType.OMEN14)
            {
                    res = true;
            }

            OMENEventSource.Log.Info($"WindowsLightingUtility IsDeviceSupport: {res}");
            return res;
        }

        public static bool IsOSSupport()
        {
            bool result = false;

            try
            {
                var OSBuild = string.Empty;

                // A missing key or value throws further down, and the catch turns that into false.
                RegistryKey sda = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");

                // the latest CU version
                var UBR = sda.GetValue("UBR").ToString();

                // the current build number
                var CurrentBuild = sda.GetValue("CurrentBuild").ToString();
                
                // CurrentBuild and UBR join into a two-part version. For example, 22631 and 2861
                // give 22631.2861, which is above 22621.2361 and so counts as supported.
                OSBuild = CurrentBuild + "." + UBR;

                Version ver1 = new Version(WINDOS_LIGHTING_BUILD);
                Version ver2 = new Version(OSBuild);

                // The comparison is strict: a build equal to the threshold returns false, and only
                // a later one returns true.
                result = ver1.CompareTo(ver2) < 0;
               
            }
            catch(Exception ex)
            {
                OMENEventSource.Log.Error("WindowsLightingUtility IsOSSupport ex: " + ex.ToString());
            }

            OMENEventSource.Log.Info($"WindowsLightingUtility IsOSSupport: {result}");
            return result;
        }
    }
}
