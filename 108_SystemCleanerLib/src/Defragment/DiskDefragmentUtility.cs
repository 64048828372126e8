using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Threading.Tasks;

namespace SystemCleanerLib.Defragment
{
    /// <summary>
    /// Fixed volumes with a drive letter, their fragmentation analysis and optimisation, through
    /// WMI (Win32_Volume, MSFT_PhysicalDisk) and defrag.exe.
    /// </summary>
    public class DiskDefragmentUtility
    {
        public struct MyDrive
        {
            /// <summary>Letter without colon, e.g. "C".</summary>
            public string DriveLetter { get; set; }
            public string DeviceID { get; set; }
            public string Name { get; set; }
            /// <summary>"SSD", "HDD" or "Unspecified".</summary>
            public string Type { get; set; }

            public override string ToString()
            {
                return $"{DriveLetter}: {Type} {DeviceID}";
            }
        }

        public struct DefragReport
        {
            public MyDrive Drive { get; set; }
            public bool DefragNeeded { get; set; }
            public uint TotalPercentFragmentation { get; set; }
            public DateTime LastRun { get; set; }
        }

        private const string DfrgStatisticsPath = @"SOFTWARE\Microsoft\Dfrg\Statistics";
        private const int DefragTimeoutMs = 3 * 60 * 60 * 1000;

        private static DiskDefragmentUtility _instance;

        public static DiskDefragmentUtility Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DiskDefragmentUtility();
                return _instance;
            }
        }

        public List<MyDrive> GetDriveList()
        {
            var drives = new List<MyDrive>();
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT DeviceID, DriveLetter, Label FROM Win32_Volume WHERE DriveType = 3 AND DriveLetter IS NOT NULL"))
                {
                    foreach (ManagementObject volume in searcher.Get())
                    {
                        string letter = volume["DriveLetter"]?.ToString().Replace(":", "");
                        drives.Add(new MyDrive
                        {
                            DriveLetter = letter,
                            DeviceID = volume["DeviceID"]?.ToString(),
                            Name = volume["Label"]?.ToString(),
                            Type = GetMediaType(letter)
                        });
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("DiskDefragmentUtility GetDriveList exception : " + e.Message);
            }
            return drives;
        }

        public bool GetWindowsDefragResult(MyDrive drive, out DefragReport report)
        {
            report = new DefragReport { Drive = drive, LastRun = GetLastRun(drive) };
            try
            {
                using (var volume = GetVolume(drive))
                {
                    if (volume == null)
                        return false;
                    var result = volume.InvokeMethod("DefragAnalysis", null, null);
                    if (Convert.ToUInt32(result["ReturnValue"]) != 0)
                        return false;
                    report.DefragNeeded = Convert.ToBoolean(result["DefragRecommended"]);
                    if (result["DefragAnalysis"] is ManagementBaseObject analysis)
                        report.TotalPercentFragmentation = Convert.ToUInt32(analysis["TotalPercentFragmentation"]);
                    return true;
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("DiskDefragmentUtility GetWindowsDefragResult " + drive.DriveLetter + " exception : " + e.Message);
                return false;
            }
        }

        public Task DoDefrag(MyDrive drive)
        {
            return Task.Run(() =>
            {
                try
                {
                    using (var volume = GetVolume(drive))
                    {
                        var inParams = volume.GetMethodParameters("Defrag");
                        inParams["Force"] = false;
                        var result = volume.InvokeMethod("Defrag", inParams, null);
                        OMENEventSource.Log.Info("DiskDefragmentUtility DoDefrag " + drive.DriveLetter + " result " + result["ReturnValue"]);
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("DiskDefragmentUtility DoDefrag " + drive.DriveLetter + " exception : " + e.Message);
                }
            });
        }

        /// <summary>
        /// Optimises the drive with defrag.exe (trim for SSDs, defragmentation otherwise) and
        /// hands each output line to outcb; returns when defrag.exe ends.
        /// </summary>
        public void DoDefragByApp(MyDrive drive, Action<string> outcb)
        {
            try
            {
                var info = new ProcessStartInfo("defrag.exe", $"{drive.DriveLetter}: /O /U")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true
                };
                using (var p = new Process { StartInfo = info })
                {
                    p.OutputDataReceived += (s, e) => { if (e.Data != null) outcb?.Invoke(e.Data); };
                    p.Start();
                    p.BeginOutputReadLine();
                    if (!p.WaitForExit(DefragTimeoutMs))
                        p.Kill();
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("DiskDefragmentUtility DoDefragByApp " + drive.DriveLetter + " exception : " + e.Message);
            }
        }

        private static ManagementObject GetVolume(MyDrive drive)
        {
            using (var searcher = new ManagementObjectSearcher($"SELECT * FROM Win32_Volume WHERE DriveLetter = '{drive.DriveLetter}:'"))
            {
                foreach (ManagementObject volume in searcher.Get())
                    return volume;
            }
            return null;
        }

        private static string GetMediaType(string letter)
        {
            try
            {
                var scope = new ManagementScope(@"\\.\root\Microsoft\Windows\Storage");
                using (var partitions = new ManagementObjectSearcher(scope, new ObjectQuery($"SELECT DiskNumber FROM MSFT_Partition WHERE DriveLetter = '{letter}'")))
                {
                    foreach (ManagementObject partition in partitions.Get())
                    {
                        using (var disks = new ManagementObjectSearcher(scope, new ObjectQuery($"SELECT MediaType FROM MSFT_PhysicalDisk WHERE DeviceId = '{partition["DiskNumber"]}'")))
                        {
                            foreach (ManagementObject disk in disks.Get())
                            {
                                switch (Convert.ToUInt16(disk["MediaType"]))
                                {
                                    case 3: return "HDD";
                                    case 4: return "SSD";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("DiskDefragmentUtility GetMediaType " + letter + " exception : " + e.Message);
            }
            return "Unspecified";
        }

        // Windows keeps the last optimisation time per volume GUID as a FILETIME.
        private static DateTime GetLastRun(MyDrive drive)
        {
            try
            {
                string guid = drive.DeviceID?.Trim('\\').Replace(@"?\Volume", "");
                using (var key = Registry.LocalMachine.OpenSubKey(DfrgStatisticsPath + @"\" + guid))
                {
                    if (key?.GetValue("LastRunTime") is long fileTime)
                        return DateTime.FromFileTime(fileTime);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("DiskDefragmentUtility GetLastRun " + drive.DriveLetter + " exception : " + e.Message);
            }
            return DateTime.MinValue;
        }
    }
}
