/*
 * Static entry points for disk defragmentation. Drive letters come from DiskDefragmentUtility's
 * drive list, kept only if WMI places them on fixed, non-removable disks, and grouped under the
 * DISK_DEFRAGMENT category name. The scan, report and defrag methods either build that grouping
 * themselves or take one in the same shape, map letters back to MyDrive entries, and report
 * per-drive progress through optional callbacks as a percentage of drives handled. The static
 * Cancel flag and _defragItem field are shared by every caller, so runs that overlap see each
 * other's values. Exceptions raised inside their try blocks are logged and turned into a false
 * result or a shorter list instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SystemCleanerLib.CommonUtilities;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using System.Management;
using System.ServiceProcess;
using SystemCleanerLib.CleanupOptimizer;
using System.Runtime.InteropServices;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using System.Windows;
using System.Windows.Controls;
using System.Security.Principal;


namespace SystemCleanerLib.Defragment
{
    public class DefragmentAPI
    {
        /// <summary>
        /// Letters handed out by GetSupportedDrivers; the same list instance is returned on every
        /// call and is cleared and refilled each time.
        /// </summary>
        static private List<string> _theSupportList = new List<string>();
        /// <summary>
        /// Drive table from the last GetSupportedDrivers call; the other methods fetch their own
        /// copy rather than reading this one.
        /// </summary>
        static private List<DiskDefragmentUtility.MyDrive> _theDiskTable = new List<DiskDefragmentUtility.MyDrive>();
        /// <summary>
        /// Checked by Scan2 and Scan3 for each drive; nothing here resets it, so once set to true,
        /// later scans skip every drive until a caller clears it.
        /// </summary>
        public static Boolean Cancel { get; set; } = false;
        /// <summary>
        /// Letter of the drive DefragV2 is working on, read by its progress callback; because it is
        /// static, overlapping DefragV2 runs overwrite each other's value.
        /// </summary>
        static string _defragItem = string.Empty;

        /// <summary>
        /// Return the drive letters reported by the disk defragment utility.
        /// </summary>
        /// <returns>List of drive letters</returns>
        public static List<string> GetSupportedDrivers()
        {
            OMENEventSource.Log.Info("Defragment Api : GetSupportedDrivers start");
            _theDiskTable = DiskDefragmentUtility.Instance.GetDriveList();
            OMENEventSource.Log.Info($"Defragment Api : GetSupportedDrivers finished with :{_theDiskTable.Count}");
            // Cleared rather than replaced, so a list returned by an earlier call changes under
            // its holder.
            _theSupportList.Clear();
            _theDiskTable.ForEach(x => _theSupportList.Add(x.DriveLetter));
            return _theSupportList;
        }

        /// <summary>
        /// Builds a one-entry dictionary keyed by the DISK_DEFRAGMENT category name, holding the
        /// letters that both DiskDefragmentUtility and the WMI fixed-disk query report, in
        /// DiskDefragmentUtility's order. With C and D listed but only C on a fixed disk, the
        /// result is DISK_DEFRAGMENT mapped to [C]. If WMI fails, the list is empty but the key is
        /// still there.
        /// </summary>
        public static Dictionary<string, List<string>> GetDefragments()
        {
            var internalDrives = GetInternalDefragmentableDrives();
            Dictionary<string, List<string>> defragment = new Dictionary<string, List<string>>();
            List<string> supportDrive = new List<string>();
            DiskDefragmentUtility.Instance.GetDriveList().ForEach(x =>
            {
                // Contains is an exact, case-sensitive string match, so both sources must write
                // letters the same way.
                if (internalDrives.Contains(x.DriveLetter))
                {
                    supportDrive.Add(x.DriveLetter);
                }
            });
            defragment.Add(SystemCleanerCategory.DISK_DEFRAGMENT.ToString(), supportDrive);
            return defragment;
        }

        /// <summary>
        /// Walks every defragmentable drive without defragmenting, passing each letter, a running
        /// percentage and its MyDrive to the callback. Returns true when the walk finishes and
        /// false when cancellation or any other exception stops it.
        /// </summary>
        public static bool Scan2(CancellationToken cancellationToken,
                    Action<string, int, DiskDefragmentUtility.MyDrive> progressCallback = null)
        {
            // Stays false unless the whole loop completes.
            bool returnVbal = false;
            var deframents = GetDefragments();
            if (deframents != null)
            {
                try
                {
                    // count is a float, so count / totalCount is not integer division: with 4
                    // drives the callback receives 25, 50, 75 and 100.
                    float count = 1;
                    long totalCount = 0;
                    foreach (var keyValue in deframents.Values)
                    {
                        totalCount += keyValue.Count;
                    }

                    // Fetched again here, apart from the list GetDefragments read, to map each
                    // letter back to its MyDrive value.
                    var theDiskTable = DiskDefragmentUtility.Instance.GetDriveList();
                    foreach (var keyValue in deframents.Values)
                    {
                        keyValue.ForEach(x =>
                        {
                            // Returning from the ForEach lambda skips only this drive; the loop
                            // goes on, and each remaining drive also returns here.
                            if (Cancel)
                            {
                                return;
                            }
                            // ThrowIfCancellationRequested raises OperationCanceledException,
                            // which the catch below logs, so the method returns false.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                cancellationToken.ThrowIfCancellationRequested(); //recommended cooperative cancellation
                            }
                            DiskDefragmentUtility.MyDrive? myDrive = theDiskTable.Find(y => y.DriveLetter == x);

                            if (progressCallback != null)
                            {
                                // count++ is post-increment, so the first drive reports 1 /
                                // totalCount and the last reports 100.
                                progressCallback(x, (int)(count++ / totalCount * 100), myDrive.Value);
                            }
                        });
                    }

                    returnVbal = true;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("Defragment Scan exception :  " + e.Message);
                }
            }

            return returnVbal;
        }

        /// <summary>
        /// Same walk as Scan2, but it asks DiskDefragmentUtility for each drive's Windows defrag
        /// result and hands that DefragReport to the callback instead of the drive.
        /// </summary>
        public static bool Scan3(CancellationToken cancellationToken,
            Action<string, int, DiskDefragmentUtility.DefragReport> progressCallback = null)
        {
            bool returnVbal = false;
            var deframents = GetDefragments();
            if (deframents != null)
            {
                try
                {
                    float count = 1;
                    long totalCount = 0;
                    foreach (var keyValue in deframents.Values)
                    {
                        totalCount += keyValue.Count;
                    }

                    var theDiskTable = DiskDefragmentUtility.Instance.GetDriveList();
                    foreach (var keyValue in deframents.Values)
                    {
                        keyValue.ForEach(x =>
                        {
                            if (Cancel)
                            {
                                return;
                            }
                            if (cancellationToken.IsCancellationRequested)
                            {
                                cancellationToken.ThrowIfCancellationRequested(); //recommended cooperative cancellation
                            }

                            DiskDefragmentUtility.MyDrive? myDrive = theDiskTable.Find(y => y.DriveLetter == x);
                            if (myDrive != null)
                            {
                                DiskDefragmentUtility.DefragReport defragReport;
                                // defragReport is filled through the out parameter and is the
                                // value the callback receives.
                                DiskDefragmentUtility.Instance.GetWindowsDefragResult(myDrive.Value, out defragReport);


                                if (progressCallback != null)
                                {
                                    progressCallback(x, (int)(count++ / totalCount * 100), defragReport);
                                }
                            }
                        });
                    }

                    returnVbal = true;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("Defragment Scan 3 exception :  " + e.Message);
                }
            }

            return returnVbal;
        }

        /// <summary>
        /// Lists each defragmentable drive as a Report with category, letter and drive set, leaving
        /// progress, size and State at their defaults. It starts no defrag and reports no progress.
        /// If an exception occurs partway, the reports built before it are still returned.
        /// </summary>
        public static List<Report> AutoScanAll()
        {
            OMENEventSource.Log.Info("AUTOOO SCANNNN ALL Defragment at " + DateTime.Now.ToString("MM/dd/yyyy HH:mm"));
            List<Report> reportList = new List<Report>();
            var deframents = GetDefragments();
            if (deframents != null)
            {
                try
                {
                    var theDiskTable = DiskDefragmentUtility.Instance.GetDriveList();
                    foreach (var keyValue in deframents.Values)
                    {
                        keyValue.ForEach(x =>
                        {
                            DiskDefragmentUtility.MyDrive? myDrive = theDiskTable.Find(y => y.DriveLetter == x);

                            if (myDrive != null)
                            {
                                reportList.Add(new Report()
                                {
                                    Category = SystemCleanerCategory.DISK_DEFRAGMENT,
                                    Item = myDrive.Value.DriveLetter,
                                    Drive = myDrive.Value
                                });
                            }
                        });
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("Defragment AutoScanAll() exception :  " + e.Message);
                }
            }

            return reportList;
        }

        /// <summary>
        /// Starts a background defrag for each dictionary entry whose key equals a DriveLetter in
        /// the current drive table, and returns a Report with State true for each one started. Here
        /// the keys are matched, not the value lists.
        /// </summary>
        public static List<Report> AutoDefrag(Dictionary<string, List<string>> defragmentColleciton)
        {
            OMENEventSource.Log.Info("AUTOOO CLEANNNN Defragment at " + DateTime.Now.ToString("MM/dd/yyyy HH:mm"));
            List<Report> reportList = new List<Report>();
            if (defragmentColleciton != null)
            {
                try
                {
                    var theDiskTable = DiskDefragmentUtility.Instance.GetDriveList();

                    foreach (var keyValue in defragmentColleciton)
                    {
                        {
                            DiskDefragmentUtility.MyDrive? myDrive = theDiskTable.Find(y => y.DriveLetter == keyValue.Key);
                            if (myDrive != null)
                            {
                                // The task is not awaited, so the method returns while defrags may
                                // still be running, and their exceptions do not reach the catch
                                // below.
                                Task.Run(async () =>
                                {
                                    await DiskDefragmentUtility.Instance.DoDefrag(myDrive.Value);
                                });

                                reportList.Add(new Report()
                                {
                                    Category = SystemCleanerCategory.DISK_DEFRAGMENT,

                                    Item = myDrive.Value.DriveLetter,
                                    Drive = myDrive.Value,
                                    State = true
                                });
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("Defragment AutoDefrag() exception :  " + e.Message);
                }
            }

            return reportList;
        }

        /// <summary>
        /// Defragments each drive in turn and returns true once all have finished.
        /// </summary>
        public static bool Defrag(Dictionary<string, List<string>> defragmentColleciton,
                Action<string, int, bool> progressCallback = null)
        {
            bool returnVbal = false;
            if (defragmentColleciton != null)
            {
                try
                {
                    float count = 1;
                    // totalCount sums every list in the dictionary, so with two drives the
                    // callback gets 50 and then 100.
                    long totalCount = 0;
                    foreach (var keyValue in defragmentColleciton.Values)
                    {
                        totalCount += keyValue.Count;
                    }

                    // Read once up front; drives added or removed during the run are not seen.
                    var theDiskTable = DiskDefragmentUtility.Instance.GetDriveList();

                    foreach (var keyValue in defragmentColleciton.Values)
                    {
                        // Each defrag is waited on here, so its exceptions reach the catch below.
                        keyValue.ForEach(x =>
                        {
                            DiskDefragmentUtility.MyDrive? myDrive = theDiskTable.Find(y => y.DriveLetter == x);

                            if (myDrive != null)
                            {
                                // Blocking here holds the calling thread for the whole defrag, and
                                // the next drive starts only after this one returns.
                                Task.Run(() => DiskDefragmentUtility.Instance.DoDefrag(myDrive.Value)).GetAwaiter().GetResult();

                                OMENEventSource.Log.Error("Defragment - Do Defrag : " + myDrive.Value.ToString() + " ");

                                if (progressCallback != null)
                                {
                                    // count++ advances once per finished drive, in order.
                                    progressCallback(x, (int)(count++ / totalCount * 100), true);
                                }
                            }
                        });

                    }

                    // Reached only when every drive's defrag completed without throwing; a throw
                    // skips the remaining drives and leaves this false.
                    returnVbal = true;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("Defragment Defrag() exception :  " + e.Message);
                }
            }

            return returnVbal;
        }

        /// <summary>
        /// Defragments drives one at a time through DoDefragByApp and forwards each progress
        /// message it emits for the current drive. It then issues one more callback per drive after
        /// DoDefragByApp returns.
        /// </summary>
        public static bool DefragV2(Dictionary<string, List<string>> defragmentColleciton,
                Action<string, int, bool> progressCallback = null)
        {
            bool returnVbal = false;

            if (defragmentColleciton != null)
            {
                try
                {
                    int defragProgress = 0;
                    // Called by DoDefragByApp with progress text. Convert.ToInt32 parses it, and
                    // the value is forwarded with the current _defragItem and also kept in
                    // defragProgress for the per-drive callback below.
                    Action<string> outcb = (message) =>
                    {
                        defragProgress = Convert.ToInt32(message);
                        if (progressCallback != null)
                        {
                            progressCallback(_defragItem, defragProgress, true);
                        }
                    };

                    float count = 1;
                    long totalCount = 0;
                    foreach (var keyValue in defragmentColleciton.Values)
                    {
                        totalCount += keyValue.Count;
                    }

                    var theDiskTable = DiskDefragmentUtility.Instance.GetDriveList();
                    foreach (var keyValue in defragmentColleciton.Values)
                    {
                        keyValue.ForEach(x =>
                        {
                            DiskDefragmentUtility.MyDrive? myDrive = theDiskTable.Find(y => y.DriveLetter == x);
                            if (myDrive != null)
                            {
                                // Set before the call so outcb reports progress against this
                                // drive.
                                _defragItem = x;
                                DiskDefragmentUtility.Instance.DoDefragByApp(myDrive.Value, outcb);
                                OMENEventSource.Log.Info("Defragment - Do Defrag : " + myDrive.Value.ToString() + " ");
                                if (progressCallback != null)
                                {
                                    // Combines the drive's position with the last value outcb
                                    // received: with 2 drives and a final message of 100, the
                                    // first drive gives 1 × 1.0 / 2 × 100 = 50 and the second
                                    // gives 100. If no message arrived, defragProgress keeps its
                                    // previous value, which starts at 0.
                                    progressCallback(x, (int)(count++ * (defragProgress / 100.0f) / totalCount * 100), true);
                                }
                            }
                        });
                    }

                    returnVbal = true;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("Defragment Defrag() exception :  " + e.Message);
                }
            }

            return returnVbal;
        }

        /// <summary>
        /// Collects the letters, without colon, of logical disks on USB or SCSI disks whose WMI
        /// MediaType mentions external or removable. It walks the disk-to-partition and
        /// partition-to-logical-disk associations.
        /// </summary>
        public static List<string> GetExternalDrives()
        {
            List<string> externalDriveList = new List<string>();

            ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                "SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB' OR InterfaceType='SCSI'");
            try
            {
                foreach (ManagementObject drive in searcher.Get())
                {
                    try
                    {
                        string diskDriveDeviceID = drive["DeviceID"].ToString();
                        // If MediaType or DeviceID is absent, ToString throws; the per-disk catch
                        // logs it and moves on to the next disk.
                        var diskDriverMediaType = drive["MediaType"].ToString().ToLower();
                        if (diskDriverMediaType.Contains("external")
                            || diskDriverMediaType.Contains("removable"))
                        {
                            // ASSOCIATORS OF with Win32_DiskDriveToDiskPartition returns the
                            // partitions on this physical disk.
                            ManagementObjectSearcher d2p = new ManagementObjectSearcher(
                                "ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + diskDriveDeviceID + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition");

                            foreach (ManagementObject partition in d2p.Get())
                            {
                                string diskPartitionDeviceID = partition["DeviceID"].ToString();
                                // This second association maps each partition to its logical
                                // disks, whose DeviceID is a drive letter with a colon, such as
                                // C:.
                                ManagementObjectSearcher l2d = new ManagementObjectSearcher(
                                    "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + diskPartitionDeviceID + "'} WHERE AssocClass = Win32_LogicalDiskToPartition");
                                OMENEventSource.Log.Info("GetExternalDrives(): DiskPartitionDeviceID=" + diskPartitionDeviceID + ", DiskDriveMediaType=" + diskDriverMediaType);

                                foreach (ManagementObject logicalDisk in l2d.Get())
                                {
                                    string logicalDiskDeviceID = logicalDisk["DeviceID"].ToString();
                                    if (!externalDriveList.Contains(logicalDiskDeviceID))
                                    {
                                        // The colon is stripped before storing, so C: is added as
                                        // C.
                                        externalDriveList.Add(logicalDiskDeviceID.Replace(":", ""));
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        OMENEventSource.Log.Error("Defragment GetExternalDrives() inner loop exception :  " + e.Message);
                        OMENEventSource.Log.Error($"Defragment GetExternalDrives() drive :  {drive.ClassPath}");
                    }
                }
            }
            catch (Exception e)
            {
                // Covers failure of the disk query itself; disks already processed stay in the
                // list.
                OMENEventSource.Log.Error("Defragment GetExternalDrives() query loop exception :  " + e.Message);
            }

            return externalDriveList;
        }

        /// <summary>
        /// Same walk as GetExternalDrives, but over USB, SCSI, IDE and HDC disks, keeping those
        /// whose MediaType contains fixed and not removable. GetDefragments uses the result to
        /// filter the drive list.
        /// </summary>
        public static List<string> GetInternalDefragmentableDrives()
        {
            List<string> internalDriveList = new List<string>();

            ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                "SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB' OR InterfaceType='SCSI' OR InterfaceType='IDE' OR InterfaceType='HDC'");
            try
            {
                foreach (ManagementObject drive in searcher.Get())
                {
                    try
                    {
                        string diskDriveDeviceID = drive["DeviceID"].ToString();
                        var diskDriverMediaType = drive["MediaType"].ToString().ToLower();
                        // Both tests are substring checks on the lowercased MediaType, so a value
                        // such as Fixed hard disk media passes.
                        if (diskDriverMediaType.Contains("fixed")
                            && !diskDriverMediaType.Contains("removable"))
                        {
                            ManagementObjectSearcher d2p = new ManagementObjectSearcher(
                                "ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + diskDriveDeviceID + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition");

                            foreach (ManagementObject partition in d2p.Get())
                            {
                                string diskPartitionDeviceID = partition["DeviceID"].ToString();
                                ManagementObjectSearcher l2d = new ManagementObjectSearcher(
                                    "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + diskPartitionDeviceID + "'} WHERE AssocClass = Win32_LogicalDiskToPartition");
                                OMENEventSource.Log.Info("GetInternalDefragmentableDrives(): DiskPartitionDeviceID=" + diskPartitionDeviceID + ", DiskDriveMediaType=" + diskDriverMediaType);

                                foreach (ManagementObject logicalDisk in l2d.Get())
                                {
                                    string logicalDiskDeviceID = logicalDisk["DeviceID"].ToString();
                                    if (!internalDriveList.Contains(logicalDiskDeviceID))
                                    {
                                        internalDriveList.Add(logicalDiskDeviceID.Replace(":", ""));
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure on one disk is logged with its class path, and the loop
                        // continues with the next disk.
                        OMENEventSource.Log.Error("Defragment GetInternalDefragmentableDrives() inner loop exception :  " + e.Message);
                        OMENEventSource.Log.Error($"Defragment GetInternalDefragmentableDrives() drive :  {drive.ClassPath}");
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("Defragment GetInternalDefragmentableDrives() query loop exception :  " + e.Message);
            }

            // Empty when the query fails or no disk qualifies.
            return internalDriveList;
        }
    }

}
