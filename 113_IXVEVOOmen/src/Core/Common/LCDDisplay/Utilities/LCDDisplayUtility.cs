/*
 * Manages LCD display settings and a separate helper process that runs the display. Instance
 * properties read each setting from an injected IStorage and fall back to a default when nothing
 * is stored. Each setter writes its value back and then rewrites profilelcdsettings.json from all
 * current values. Static helpers build the share, settings, source, current and boot folder tree
 * under local app data, creating folders on demand, and read the effect lists from JSON. They also
 * detect supported HID devices through WMI, refresh the helper executable in ProgramData before
 * starting it, send commands over a session-specific named pipe on a background task, and gather
 * RAM and disk figures.
 */
using System.Threading;
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.RAM;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.LCDDisplay.Utilities
{
    public partial class LCDDisplayUtility
    {
        /// <summary>
        /// Takes the value of the private PROCESS_NAME constant; a const is fixed at compile time,
        /// so this static initializer sees it whatever the member order.
        /// </summary>
        public static string LAUNCHER_NAME { get; } = LCDDisplayUtility.PROCESS_NAME;
        /// <summary>
        /// Root of every folder path built below; it is only created when GetShareFolder or
        /// CreateFolder runs.
        /// </summary>
        public static string SHARE_FOLDER { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers\\v10z8vjag6ke6\\LCDDisplay");
        /// <summary>
        /// The output image paths all sit directly in the share folder under fixed file names;
        /// these are only paths, and nothing in this class creates the files.
        /// </summary>
        public static string LCD_IMAGE_OUTPUT { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers\\v10z8vjag6ke6\\LCDDisplay", "LCD_Image_Output.jpg");
        public static string LCD_VIDEO_OUTPUT { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers\\v10z8vjag6ke6\\LCDDisplay", "LCD_Video_Output.jpg");
        public static string LCD_SYSTEM_OUTPUT { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers\\v10z8vjag6ke6\\LCDDisplay", "LCD_System_Output.jpg");
        public static string LCD_CLOCK_OUTPUT { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers\\v10z8vjag6ke6\\LCDDisplay", "LCD_Clock_Output.jpg");
        public static string LCD_GAME_TILE_OUTPUT { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers\\v10z8vjag6ke6\\LCDDisplay", "LCD_Game_Tile_Output.jpg");
        public static string LCD_OGH_EVENT_OUTPUT { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers\\v10z8vjag6ke6\\LCDDisplay", "LCD_OGH_Event_Output.jpg");

        /// <summary>
        /// Byte sizes used by GetDiskPerformanceItem: MB is 1,048,576, GB 1,073,741,824 and TB
        /// 1,099,511,627,776; the L suffix keeps the products in long so TB does not overflow int.
        /// </summary>
        public static long MB { get; } = 1024L * 1024L;
        public static long GB { get; } = 1024L * 1024L * 1024L;
        public static long TB { get; } = 1024L * 1024L * 1024L * 1024L;

        private const string PROCESS_NAME = "OMENLCDDisplayHelper";
        /// <summary>
        /// The global list is read from the share folder, the profile is written to and read from
        /// the share folder, and the power-on list is read from the boot folder.
        /// </summary>
        public const string GLOBAL_JSON_NAME = "globallcdsettings.json";
        public const string PROFILE_JSON_NAME = "profilelcdsettings.json";
        public const string FANTYPE_JSON_NAME = "fantype.json";
        public const string POWERON_JSON_NAME = "poweronlcdsettings.json";
        public const string LCD_CONFIG_FILE = "lcdconfig.json";

        /// <summary>
        /// In-memory snapshot that SaveLCDProfileSetting refills from storage and serializes;
        /// editing it directly is not persisted until a setter or SaveLCDProfileSetting runs.
        /// </summary>
        public LCDProfileSetting LCDProfileSetting { get; set; } = new LCDProfileSetting();

        private readonly IStorage _storage;
        public LCDDisplayUtility(IStorage storage)
        {
            // Every property below reads and writes through this storage, so the instance is only
            // as current as the store.
            _storage = storage;
        }

        public string LCDCurrentModeId
        {
            get
            {
                // Returns null when no mode is stored; the cast is a reference cast, so a stored
                // non-string value throws InvalidCastException.
                return (string)_storage.GetValue("LCDCurrentModeId");
            }
            set
            {
                // Storage is updated first because SaveLCDProfileSetting reads every value back
                // through the getters, including this one.
                _storage.SetValue("LCDCurrentModeId", value);
                SaveLCDProfileSetting();
            }
        }

         public bool LCDOnOff
        {
            get
            {
                // Defaults to on when unset. Parsing the value's text lets a stored bool or a
                // string such as "True" work; other text makes Convert.ToBoolean throw
                // FormatException.
                bool returnValue = true;
                var retObj = _storage.GetValue("LCDOnOff");
                if (retObj != null)
                {
                    returnValue = Convert.ToBoolean(retObj.ToString());
                }
                return returnValue;
            }
            set
            {
                _storage.SetValue("LCDOnOff", value);
                SaveLCDProfileSetting();
            }
        }

        public int LCDBrightness
        {
            get
            {
                // Defaults to 100 when unset. The (int) cast unboxes, so the stored object must be
                // a boxed int; a boxed long or a string throws InvalidCastException.
                int returnValue = 100;
                var retObj = _storage.GetValue("LCDBrightness");
                if (retObj != null)
                {
                    returnValue = (int)retObj;
                }
                return returnValue;
            }
            set
            {
                _storage.SetValue("LCDBrightness", value);
                SaveLCDProfileSetting();
            }
        }

        public int LCDRotation
        {
            get
            {
                // Defaults to 0 when unset; the same unboxing rule as LCDBrightness applies.
                int returnValue = 0;
                var retObj = _storage.GetValue("LCDRotation");
                if (retObj != null)
                {
                    returnValue = (int)retObj;
                }
                return returnValue;
            }
            set
            {
                _storage.SetValue("LCDRotation", value);
                SaveLCDProfileSetting();
            }
        }

        public bool LCDDisplayCurrentGame
        {
            get
            {
                // Off by default; parsed from text the same way as LCDOnOff.
                bool returnValue = false;
                var retObj = _storage.GetValue("LCDDisplayCurrentGame");
                if (retObj != null)
                {
                    returnValue = Convert.ToBoolean(retObj.ToString());
                }
                return returnValue;
            }
            set
            {
                _storage.SetValue("LCDDisplayCurrentGame", value);
                SaveLCDProfileSetting();
            }
        }

        public bool LCDDisplayOGHEvent
        {
            get
            {
                bool returnValue = false;
                var retObj = _storage.GetValue("LCDDisplayOGHEvent");
                if (retObj != null)
                {
                    returnValue = Convert.ToBoolean(retObj.ToString());
                }
                return returnValue;
            }
            set
            {
                _storage.SetValue("LCDDisplayOGHEvent", value);
                SaveLCDProfileSetting();
            }
        }

        public bool LCDDisplayShowSetting
        {
            get
            {
                // Defaults to true when unset, as LCDOnOff does; the other flags default to false.
                bool returnValue = true;
                var retObj = _storage.GetValue("LCDDisplayShowSetting");
                if (retObj != null)
                {
                    returnValue = Convert.ToBoolean(retObj.ToString());
                }
                return returnValue;
            }
            set
            {
                _storage.SetValue("LCDDisplayShowSetting", value);
                SaveLCDProfileSetting();
            }
        }

        public bool LCDIsGameTile
        {
            get
            {
                bool returnValue = false;
                var retObj = _storage.GetValue("LCDIsGameTile");
                if (retObj != null)
                {
                    returnValue = Convert.ToBoolean(retObj.ToString());
                }
                return returnValue;
            }
            set
            {
                _storage.SetValue("LCDIsGameTile", value);
                SaveLCDProfileSetting();
            }
        }

        /// <summary>
        /// Copies the current stored values into LCDProfileSetting, then overwrites
        /// profilelcdsettings.json in the share folder with indented JSON that carries type names.
        /// Because every setter calls this, one property change rewrites the whole file.
        /// GetShareFolder creates the folder if it is missing, and a write error is not caught, so
        /// it reaches the setter's caller.
        /// </summary>
        public void SaveLCDProfileSetting()
        {
            LCDProfileSetting.LCDCurrentModeId = LCDCurrentModeId;
            LCDProfileSetting.LCDOnOff = LCDOnOff;
            LCDProfileSetting.LCDBrightness = LCDBrightness;
            LCDProfileSetting.LCDRotation = LCDRotation;
            LCDProfileSetting.LCDDisplayCurrentGame = LCDDisplayCurrentGame;
            LCDProfileSetting.LCDDisplayOGHEvent = LCDDisplayOGHEvent;
            LCDProfileSetting.LCDDisplayShowSetting = LCDDisplayShowSetting;
            var path = Path.Combine(GetShareFolder(), PROFILE_JSON_NAME);
            File.WriteAllText(path, JsonConvert.SerializeObject(LCDProfileSetting, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, Formatting = Formatting.Indented }));
        }

        public static System.Collections.Generic.List<LCDConfiguredEffectItem> GetLCDConfiguredEffectItemList()
        {
            // No existence check here, unlike the power-on list, so a missing
            // globallcdsettings.json makes File.ReadAllText throw FileNotFoundException. With
            // TypeNameHandling.None the items are created as the declared type.
            var jsonConfigList = File.ReadAllText(Path.Combine(GetShareFolder(), GLOBAL_JSON_NAME));
            return JsonConvert.DeserializeObject<System.Collections.Generic.List<LCDConfiguredEffectItem>>(jsonConfigList, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
        }
        public static System.Collections.Generic.List<LCDPowerOnEffectItem> GetLCDPowerOnEffectItemList()
        {
            // Returns an empty list instead of throwing when poweronlcdsettings.json is absent;
            // calling GetBootFolder also creates the share and boot folders as a side effect.
            if (!File.Exists(Path.Combine(GetBootFolder(), POWERON_JSON_NAME)))
            {
                return new System.Collections.Generic.List<LCDPowerOnEffectItem>();
            }
            var jsonConfigList = File.ReadAllText(Path.Combine(GetBootFolder(), POWERON_JSON_NAME));
            return JsonConvert.DeserializeObject<System.Collections.Generic.List<LCDPowerOnEffectItem>>(jsonConfigList, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
        }

        public static string GetShareFolder()
        {
            // Every folder getter funnels through CreateFolder, so asking for a path also creates
            // it, along with any missing parents, and logs whether it already existed.
            return CreateFolder(SHARE_FOLDER);
        }
        public static string GetSettingFolder(string id)
        {
            // Settings live at <share>/<id>; for id "p1" this yields <share>\p1.
            return CreateFolder(Path.Combine(GetShareFolder(), id));
        }
        public static string GetPowerOnSettingFolder(string id)
        {
            // Power-on settings live at <share>/boot/<id>, parallel to the normal settings tree.
            return CreateFolder(Path.Combine(GetBootFolder(), id));
        }
        public static string GetSourceFolder(string id, LCDEffectMode effectType)
        {
            // Builds <share>/<id>/source/<effect name>, where the enum member's name becomes the
            // last folder, and returns the full path after creating it if needed.
            string sourceFolder = Path.Combine(GetSettingFolder(id), Path.Combine("source", effectType.ToString()));
            DirectoryInfo source = new DirectoryInfo(sourceFolder);
            OMENEventSource.Log.Info("LCD Display Source " + effectType.ToString() + " Folder EXIST=" + source.Exists.ToString() + "  " + sourceFolder);
            if (!source.Exists)
            {
                System.IO.Directory.CreateDirectory(source.FullName);
            }
            return source.FullName;
        }

        public static string GetPowerOnSourceFolder(string id, LCDEffectMode effectType)
        {
            // Same as GetSourceFolder, but rooted under <share>/boot/<id>.
            string sourceFolder = Path.Combine(GetPowerOnSettingFolder(id), Path.Combine("source", effectType.ToString()));
            DirectoryInfo source = new DirectoryInfo(sourceFolder);
            OMENEventSource.Log.Info("LCD Display PowerOn Source " + effectType.ToString() + " Folder EXIST=" + source.Exists.ToString() + "  " + sourceFolder);
            if (!source.Exists)
            {
                System.IO.Directory.CreateDirectory(source.FullName);
            }
            return source.FullName;
        }
        public static string GetCurrentFolder(string id, string effectType)
        {
            // Takes the effect as a string rather than the enum, so the caller's text is used as
            // the folder name exactly as given, giving <share>/<id>/current/<effectType>.
            string currentFolder = Path.Combine(GetSettingFolder(id), Path.Combine("current", effectType));

            DirectoryInfo source = new DirectoryInfo(currentFolder);
            OMENEventSource.Log.Info("LCD Display Current " + effectType.ToString() + " Folder EXIST=" + source.Exists.ToString() + "  " + currentFolder);
            if (!source.Exists)
            {
                System.IO.Directory.CreateDirectory(source.FullName);
            }
            return CreateFolder(currentFolder);
        }

        public static string GetPowerOnCurrentFolder(string id, string effectType)
        {
            // Same layout as GetCurrentFolder, but under <share>/boot/<id>.
            string currentFolder = Path.Combine(GetPowerOnSettingFolder(id), Path.Combine("current", effectType));

            DirectoryInfo source = new DirectoryInfo(currentFolder);
            OMENEventSource.Log.Info("LCD Display PowerOn Current " + effectType.ToString() + " Folder EXIST=" + source.Exists.ToString() + "  " + currentFolder);
            if (!source.Exists)
            {
                System.IO.Directory.CreateDirectory(source.FullName);
            }
            return CreateFolder(currentFolder);
        }

        public static string GetSleepFolder(string id)
        {
            // Returns the single <share>/sleep folder.
            return CreateFolder(Path.Combine(GetShareFolder(), "sleep"));
        }

        public static string GetBootFolder()
        {
            // The boot folder sits inside the share folder, so all power-on data lives under
            // <share>/boot.
            return CreateFolder(Path.Combine(GetShareFolder(), "boot"));
        }

        /// <summary>
        /// Logs whether the directory exists, creates it when missing, and returns DirectoryInfo's
        /// full path, which resolves a relative input against the current directory.
        /// Directory.CreateDirectory also creates missing parents and does not fail if the folder
        /// already exists by the time it runs.
        /// </summary>
        public static string CreateFolder(string path)
        {
            DirectoryInfo folder = new DirectoryInfo(path);
            OMENEventSource.Log.Info("LCD Display Folder EXIST=" + folder.Exists.ToString() + " " + path);
            if (!folder.Exists)
            {
                System.IO.Directory.CreateDirectory(folder.FullName);
            }
            return folder.FullName;
        }

        public static bool IsAnotherInstanceRunning(string appName)
        {
            // Creates or opens the named mutex appName and asks for initial ownership; createdNew
            // is false when the mutex already existed, which is reported as another instance. The
            // mutex is stored in the static _mutex so it stays referenced, and each call replaces
            // the previous one.
            _mutex = new Mutex(true, appName, out bool createdNew);
            return !createdNew;
        }

        public static void LaunchLCDDisplayHelper()
        {
            // This must come first, because CompareLCDDisplayHelperVersion (when the helper file
            // exists) and CopyFolderToProgramData both use the static _iAppInstallUtilities.
            _iAppInstallUtilities = LCDDisplayHelperInstallUtilities.Create();

            // When the ProgramData copy is missing or older than the packaged one, running helper
            // processes are killed and awaited so their executable is no longer in use, then the
            // files are copied. The first kill failure ends the loop and is logged, and the copy
            // still runs.
            if (CompareLCDDisplayHelperVersion())
            {
                try
                {
                    var processes = Process.GetProcessesByName(_iAppInstallUtilities.ProcessName);
                    foreach (var process in processes)
                    {
                        process.Kill();
                        process.WaitForExit();
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("LaunchLCDDisplayHelper processe.Kill exception: " + ex.ToString());
                }
                CopyFolderToProgramData();
            }

            // The helper always starts from ProgramData\IXVEVO\LCDDisplayHelper, whether or not a
            // copy just happened, through the shell with a hidden window.
            ProcessStartInfo processStartInfo = new ProcessStartInfo
            {
                FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IXVEVO", "LCDDisplayHelper") + "\\OMENLCDDisplayHelper.exe",
                UseShellExecute = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = false
            };

            try
            {
                System.Diagnostics.Process.Start(processStartInfo);
                OMENEventSource.Log.Info("LaunchLCDDisplayHelper Process.Start");
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                OMENEventSource.Log.Error($"LaunchLCDDisplayHelper exception: {ex}");
                // Only Win32Exception is caught here; the log marks native code 1223 as
                // ERROR_CANCELLED, other start failures are only logged, and other exception types
                // reach the caller.
                if (ex.NativeErrorCode == 1223)
                {
                    OMENEventSource.Log.Error($"LaunchLCDDisplayHelper exception: ex.NativeErrorCode == ERROR_CANCELLED");
                }
            }
        }

        public static bool CompareLCDDisplayHelperVersion()
        {
            bool isOutUpdateLCDDisplayHelperEXF = false;
            try
            {
                string helperProgramDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IXVEVO", "LCDDisplayHelper") + "\\OMENLCDDisplayHelper.exe";
                if (!File.Exists(helperProgramDataFolder))
                {
                    // This early true does not touch _iAppInstallUtilities.
                    return true;
                }
                else
                {
                    string dstVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(helperProgramDataFolder).ProductVersion;
                    string helperSourceFolder = Path.Combine(_iAppInstallUtilities.GetUwpInstalledFolder(false), "OmenCommandCenterApp") + "\\OMENLCDDisplayHelper.exe";
                    string srcVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(helperSourceFolder).ProductVersion;
                    Version helperCurrentVersion = new Version(dstVersion);
                    Version helperSourceVersion = new Version(srcVersion);
                    isOutUpdateLCDDisplayHelperEXF = helperCurrentVersion.CompareTo(helperSourceVersion) < 0;
                    OMENEventSource.Log.Info($"CompareLCDDisplayHelperVersion helperCurrentVersion: {helperCurrentVersion}");
                    OMENEventSource.Log.Info($"CompareLCDDisplayHelperVersion helperSourceVersion: {helperSourceVersion}");
                    OMENEventSource.Log.Info($"CompareLCDDisplayHelperVersion result: {isOutUpdateLCDDisplayHelperEXF}");
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("CompareLCDDisplayHelperVersion ex: " + ex.ToString());
            }
            return isOutUpdateLCDDisplayHelperEXF;
        }

        public static void CopyFolderToProgramData()
        {
            // Copy OMEN LCD Display Helper only
            string sourcefolder = _iAppInstallUtilities.GetUwpInstalledFolder();
            // Files are copied from the package's installed folder to the ProgramData helper
            // folder, driven by the list file at <installed>/<BinaryFolder>/<MigrateList>.
            string targetfolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IXVEVO", "LCDDisplayHelper");
            string sourcePath = Path.Combine(sourcefolder, _iAppInstallUtilities.BinaryFolder, _iAppInstallUtilities.MigrateList);
            _iAppInstallUtilities.FileListCopyFromUWPPackage(sourcePath, targetfolder, sourcefolder);
        }

        /// <summary>
        /// Created lazily on the first GetRamData call and then reused by all later calls.
        /// </summary>
        public static IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.RAM.Status _ramStatus = null;
        /// <summary>
        /// Returns the RAM_USAGE value from the first dictionary that Update returns, rounded by
        /// Convert.ToInt32 to the nearest integer with ties to even, so 57.5 gives 58 and 56.5
        /// gives 56. An empty list or a missing RAM_USAGE key returns 0.
        /// </summary>
        public static int GetRamData()
        {
            double ram = 0;

            if (_ramStatus == null)
            {
                _ramStatus = new IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.RAM.Status();
            }

            System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, double>> raminfo = _ramStatus.Update();
            if (raminfo.Count > 0)
            {
                if (raminfo[0].ContainsKey("RAM_TOTAL"))
                {
                    var total = raminfo[0]["RAM_TOTAL"];
                }
                if (raminfo[0].ContainsKey("RAM_USED"))
                {
                    var used = raminfo[0]["RAM_USED"];
                }
                if (raminfo[0].ContainsKey("RAM_USAGE"))
                {
                    ram = raminfo[0]["RAM_USAGE"];
                }
            }
            return Convert.ToInt32(ram);
        }

        /// <summary>
        /// Builds one StorageDataMenuItem per ready drive, with ID set to the root directory text
        /// such as C:\ and Value set to the scaled used percentage. Drives that are not ready, such
        /// as an empty optical drive, are skipped, and an empty collection comes back when none are
        /// ready.
        /// </summary>
        public static ObservableCollection<IXVEVO.Omen.Core.Common.LCDDisplay.Structs.StorageDataMenuItem> GetDiskPerformanceItem()
        {
            DriveInfo[] diskData = DriveInfo.GetDrives();

            ObservableCollection<IXVEVO.Omen.Core.Common.LCDDisplay.Structs.StorageDataMenuItem> storageData = new ObservableCollection<IXVEVO.Omen.Core.Common.LCDDisplay.Structs.StorageDataMenuItem>();
            if (diskData != null)
            {
                foreach (DriveInfo d in diskData)
                {
                    if (d.IsReady)
                    {
                        long os = d.AvailableFreeSpace;
                        long cs = d.TotalSize;
                        //Handle if there is less than 100MB available, just display 100MB available since 1MB roughly = 0.1%
                        double freespace = 0;
                        double totalspace = 0;
                        // Free space above 0 but under 100 MB is raised to 100 MB. For example, 30
                        // MB becomes 104,857,600 bytes, which formats as 0.1 GB, while exactly 0
                        // stays 0.
                        if (os > 0 && os < (100 * MB))
                            os = 100 * MB;
                        //If toal space is greater than 1024, display free and total space for TB
                        if (cs >= TB)
                        {
                            // Free space is shown in TB only when it is at least 1 TB itself; for
                            // example, a 2 TB drive with 500 GB free gives freespace 500.0 in GB
                            // and totalspace 2.0 in TB, while a 512 GB drive uses GB for both.
                            if (os >= TB)
                            {
                                freespace = (double)os / TB;
                            }
                            else
                            {
                                freespace = (double)os / GB;
                            }
                            totalspace = (double)cs / TB;
                        }
                        else
                        {
                            //display free and total space for GB because total space is less than 1024
                            freespace = (double)os / GB;
                            totalspace = (double)cs / GB;
                        }
                        // The used percentage is 100 * (total - free) / total, using the clamped
                        // free value; 1,000 GB total with 250 GB free gives 75, which
                        // OptimizeProgressBarValue turns into about 65.8.
                        string tmpName = d.RootDirectory.ToString();
                        //ProgressBar value set 1.14f because 100% progress is not full on UI, but less some. So use it could make progress full
                        float tmpPrgsValue = OptimizeProgressBarValue(100.0f * (cs - os) / cs);

                        string freespaceinArabic;
                        string totalspaceinArabic;

                        // Any culture name containing "ar", such as ar-SA, gets Eastern Arabic
                        // digits; the number is first formatted with one decimal using the current
                        // culture's separator.
                        if (System.Globalization.CultureInfo.CurrentCulture.Name.Contains("ar"))
                        {
                            freespaceinArabic = IXVEVO.Omen.Core.Common.Utilities.StringUtilities.ConvertToEasternArabicNumerals(freespace.ToString("F1"));
                        }
                        else
                        {
                            freespaceinArabic = freespace.ToString("F1");
                        }

                        if (System.Globalization.CultureInfo.CurrentCulture.Name.Contains("ar"))
                        {
                            totalspaceinArabic = IXVEVO.Omen.Core.Common.Utilities.StringUtilities.ConvertToEasternArabicNumerals(totalspace.ToString("F1"));
                        }
                        else
                        {
                            totalspaceinArabic = totalspace.ToString("F1");
                        }

                        IXVEVO.Omen.Core.Common.LCDDisplay.Structs.StorageDataMenuItem tmpItemDataModel = new IXVEVO.Omen.Core.Common.LCDDisplay.Structs.StorageDataMenuItem
                        {
                            ID = tmpName,
                            Value = tmpPrgsValue
                        };
                        storageData.Add(tmpItemDataModel);
                    }
                }
            }
            return storageData;

        }

        /// <summary>
        /// Divides by 1.14 for every value except exactly 100, which passes through unchanged, so
        /// 57 becomes 50, 99.9 becomes about 87.6 and 100 stays 100. Values are not clamped, and 0
        /// gives 0.
        /// </summary>
        public static float OptimizeProgressBarValue(float originalValue)
        {
            float result = 0;

            if (originalValue == 100.0f)
                result = 100f;
            else
                result = originalValue / 1.14f;

            return result;
        }

        /// <summary>
        /// Maps the mode text to a command by exact, case-sensitive comparison with the names
        /// Image, GIF, Video, System and Clock. Anything else, including "clock" or null, falls
        /// back to Default, which is still sent. The send itself runs in the background, so this
        /// try only covers the mapping and queueing.
        /// </summary>
        public static void ApplyLCDCommandToBg(string mode, LCDSendParameter parameter)
        {
            try
            {
                OMENEventSource.Log.Info("LCDDisplayUtility ApplyLCDCommandToBg");
                LCDDisplayCommand lCDDisplayCommand = LCDDisplayCommand.Default;
                if (mode ==  LCDDisplayCommand.Image.ToString())
                {
                    lCDDisplayCommand = LCDDisplayCommand.Image;
                }
                else if (mode == LCDDisplayCommand.GIF.ToString())
                {
                    lCDDisplayCommand = LCDDisplayCommand.GIF;
                }
                else if (mode == LCDDisplayCommand.Video.ToString())
                {
                    lCDDisplayCommand = LCDDisplayCommand.Video;
                }
                else if (mode == LCDDisplayCommand.System.ToString())
                {
                    lCDDisplayCommand = LCDDisplayCommand.System;
                }
                else if (mode == LCDDisplayCommand.Clock.ToString())
                {
                    lCDDisplayCommand = LCDDisplayCommand.Clock;
                }
                SendLCDCommandToBg(lCDDisplayCommand, parameter);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDDisplayUtility ApplyLCDCommandToBg ex: " + ex.ToString());
            }
        }
        public static void ApplyLCDOGHEventToBg(LCDDisplayCommand command, LCDSendParameter parameter)
        {
            try
            {

                OMENEventSource.Log.Info("LCDDisplayUtility ApplyLCDOGHEventToBg");
                // Reads the saved profile from disk on each call rather than the in-memory
                // LCDProfileSetting, and sends OGHEvent only when the saved LCDDisplayOGHEvent
                // flag is true. A missing or unreadable file, or JSON that deserializes to null,
                // is logged and nothing is sent.
                var jsonConfig = File.ReadAllText(Path.Combine(GetShareFolder(), PROFILE_JSON_NAME));
                LCDProfileSetting obj = JsonConvert.DeserializeObject<LCDProfileSetting>(jsonConfig, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
                if (obj.LCDDisplayOGHEvent)
                {
                    SendLCDCommandToBg(LCDDisplayCommand.OGHEvent, parameter);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDDisplayUtility ApplyLCDOGHEventToBg ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Created once when the class is first used. The pipe name ends with this process's
        /// session id, so in session 1 it ends in LCDDisplayHelper1 and targets a server listening
        /// under that session's name.
        /// </summary>
        public static PipeClientV3 _pipeClient = new PipeClientV3("IXVEVO.Omen.Background.LCDDisplayHelper" + System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString(), null, false);
        /// <summary>
        /// Returns at once, because the work runs on a thread-pool task whose result is discarded;
        /// callers cannot await it, and failures are only logged. Nothing is sent when the pipe
        /// server does not exist. The command's integer value becomes FuncType, and the parameter
        /// is sent as JSON, where a null parameter becomes "null".
        /// </summary>
        public static void SendLCDCommandToBg(LCDDisplayCommand command, LCDSendParameter parameter = null)
        {
            _ = System.Threading.Tasks.Task.Run(async () =>
              {
                  try
                  {
                      OMENEventSource.Log.Info("LCDDisplayUtility SendLCDCommandToBg");
                      if (_pipeClient.IsServerExist())
                      {
                          var msg = new PerseusRevMsg
                          {
                              FuncType = (int)command,
                              SendParameter = JsonConvert.SerializeObject(parameter)
                          };
                          await _pipeClient.SendMsgAsync(msg, -1);
                      }
                  }
                  catch (Exception ex)
                  {
                      OMENEventSource.Log.Error("LCDDisplayUtility SendLCDCommandToBg ex: " + ex.ToString());
                  }
              });
        }
        /// <summary>
        /// Queries WMI for HID-class PnP devices whose DeviceID matches either of two vendor and
        /// product ID pairs; one or more matches means supported. The literal's four backslashes
        /// become two in the string, which WQL LIKE reads as one escaped backslash, and % matches
        /// any text around the ID. Any WMI failure yields false.
        /// </summary>
        public static bool GetLCDDisplaySuppot()
        {
            bool isSupported = false;
            try
            {
                string query = "SELECT * FROM Win32_PnPEntity WHERE PNPClass = 'HIDClass' AND (DeviceID LIKE '%HID\\\\VID_03F0&PID_7397%' OR DeviceID LIKE '%HID\\\\VID_03F0&PID_02BE%')";
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

                ManagementObjectCollection devices = searcher.Get();
                if (devices.Count > 0)
                {
                    isSupported = true;
                }
            }
            catch
            {
                isSupported = false;
            }
            OMENEventSource.Log.Info($"LCDDisplayUtility GetLCDDisplaySuppot isSupported = {isSupported}");
            return isSupported;
        }

        /// <summary>
        /// Holds the mutex from the latest IsAnotherInstanceRunning call; each call overwrites it.
        /// </summary>
        public static Mutex _mutex = null;
        /// <summary>
        /// Stays null until LaunchLCDDisplayHelper sets it. Calling CopyFolderToProgramData before
        /// that throws NullReferenceException, and CompareLCDDisplayHelperVersion logs the error
        /// and returns false when the helper file exists.
        /// </summary>
        private static IAppInstallUtilities _iAppInstallUtilities = null;
    }
}
