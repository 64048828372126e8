/*
 * Manages the LCD effect settings that the module keeps on disk, and renders theme frames for a
 * 480 by 480 panel. On startup LCDEffectInit loads the configured effect list and the current
 * effect's JSON from the share folder. When those files are missing or unreadable it rebuilds
 * everything from bundled assets through CreateLCDDefaultFile. The static current-item properties
 * and lists are shared state: the Create methods fill them, the Save methods serialize them with
 * embedded type names, and DeserializeSettings checks those type names before loading them back. A
 * named pipe feeds CPU, GPU and fan readings into static fields, which GetSystemMonitorThemeSource
 * reads when it draws monitor frames; GetClockThemeSource draws clock frames from the local time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Accord.Video.FFMPEG;
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.LCDDisplayModule.Properties;
using IXVEVO.Omen.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IXVEVO.Omen.Core.Common.Enums;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.LCDDisplayModule.Utilities
{
    /// <summary>
    /// All members are static, so every caller in the process shares one set of lists, current
    /// items and performance readings.
    /// </summary>
    public class LCDEffectUtility
    {        
        /// <summary>
        /// Default path of the executable whose file version IsLCDDisplaySDKSupportVersion checks,
        /// inside the Windows folder; it is used when no sdkPath is passed.
        /// </summary>
        private static readonly string _omenDefaultLCDDisplaySDKVerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"OMEN_LCD_Display_SDK_Ver.exe");
        public static FileSystemWatcher _watcher_LCD_config = new FileSystemWatcher();

        /// <summary>
        /// File name of each effect's settings JSON inside LCDDisplayUtility.GetSettingFolder(id);
        /// LoadLCDEffectSettings, SaveLCDEffectSettings and SourceFolderClean all build the same
        /// path from it.
        /// </summary>
        public const string JSON_NAME = "lcdsettings.json";

        /// <summary>
        /// Power-on counterpart of JSON_NAME, placed in
        /// LCDDisplayUtility.GetPowerOnSettingFolder(id). It is a different file from
        /// poweronlcdsettings.json, the list file that SaveLCDPowerOnSettings writes.
        /// </summary>
        public const string JSON_POWERON_NAME = "lcdpoweronsettings.json";

        /// <summary>
        /// Id given to the effect that CreateLCDDefaultFile builds. CreateLCDConfiguredEffectItem
        /// stores this same id as the current mode, so the two uses must stay equal.
        /// </summary>
        public const string DEFAULT = "default";
        
        public const string LCD_DISPLAY_REGION = "LCDDisplayRegion";
        /// <summary>
        /// Embedded resource name read in IsLCDDisplaySDKSupportVersion; its content is
        /// deserialized as a single JSON string that holds the minimum version.
        /// </summary>
        public const string LCD_DISPLAY_SDK_SUPPORT_VER_JSON = @"IXVEVO.Omen.Core.Model.DataStructure.JSON.LCDDisplaySdkSupportVersion.json";

        /// <summary>
        /// Persistent store for the current mode id, the on/off state, brightness and rotation,
        /// backed by the profile storage named LCDDisplay.
        /// </summary>
        public static LCDDisplayUtility StorageHelper { get; set; } = new LCDDisplayUtility(ProfileFactory.CreateProfileStorage("LCDDisplay"));
        
        /// <summary>
        /// In-memory copy of globallcdsettings.json; LCDEffectInit loads it and
        /// SaveLCDGlobalSettings writes the whole list back.
        /// </summary>
        public static List<LCDConfiguredEffectItem> LCDConfiguredEffectItemList { get; set; } = new List<LCDConfiguredEffectItem>();
        /// <summary>
        /// In-memory copy of the power-on list that SaveLCDPowerOnSettings writes; LCDEffectInit
        /// loads the settings of its checked entry.
        /// </summary>
        public static List<LCDPowerOnEffectItem> LCDPowerOnEffectItemList { get; set; } = new List<LCDPowerOnEffectItem>();
        
        /// <summary>
        /// The effect that the Create, Save and SourceFolderClean methods work on;
        /// CreateLCDEffectByGUID replaces it with a new object on every call.
        /// </summary>
        public static LCDEffectItem CurrentLCDEffectModeItem { get; set; } = null;

        /// <summary>
        /// Power-on counterpart of CurrentLCDEffectModeItem. It stays null until
        /// CreateLCDPowerOnEffectByGUID or LCDEffectInit sets it, and CreateLCDPowerOnEffectItem
        /// does nothing while it is null.
        /// </summary>
        public static LCDEffectItem CurrentLCDPowerOnEffecItem { get; set; } = null;

        public static bool IsEditing { get; set; } = false;
        public static bool PowerOnIsEditing { get; set; } = false;

        /// <summary>
        /// Created once by InitialPerformanceMonitorPipe; a non-null value stops a second server
        /// from being started.
        /// </summary>
        public static PipeServer _pipeServer_PerformanceMonitor = null;
        /// <summary>
        /// Latest GPU and CPU readings. ReceiveMsg_PerformanceMonitor writes them on the UI
        /// dispatcher and GetSystemMonitorThemeSource reads them.
        /// </summary>
        public static PerformanceMonitorData_Simple _gpu_Perf_Data;
        public static PerformanceMonitorData_Simple _cpu_Perf_Data;
        /// <summary>
        /// Latest fan readings; its FanSpeedList is indexed by the same fan index as
        /// DTFanCollection.
        /// </summary>
        public static PerformanceMonitorData_Fan _fan_Perf_Data;
        /// <summary>
        /// Performance-control profile storage that GetFanTypeList reads the fan settings from.
        /// </summary>
        public static IStorage _performanceStorage = ProfileFactory.CreateProfileStorage("PerformanceControl");
        /// <summary>
        /// Fan list taken from the stored performance settings; the Fan monitor modes pick an entry
        /// by the number after the underscore in the mode string.
        /// </summary>
        public static ObservableCollection<FanSettingsDT> DTFanCollection { get; set; } = new ObservableCollection<FanSettingsDT>();

        /// <summary>
        /// Loads the saved LCD state or rebuilds it. When globallcdsettings.json is present it
        /// reads the configured list, recovers an empty current mode id from
        /// profilelcdsettings.json, marks the matching item checked, and loads that item's settings
        /// and the checked power-on item. Any exception on that path deletes the whole share folder
        /// and writes the defaults again, so a broken file leads to a full reset rather than a
        /// partial load. GetFanTypeList runs at the end on every path except the early return.
        /// </summary>
        public static void LCDEffectInit()
        {
            // A missing global list means there is no saved state at all, so the defaults are
            // built without reading any other file.
            if (!File.Exists(Path.Combine(LCDDisplayUtility.GetShareFolder(), "globallcdsettings.json")))
            {
                CreateLCDDefaultFile();
            }
            else
            {
                try
                {
                    LCDConfiguredEffectItemList = LCDDisplayUtility.GetLCDConfiguredEffectItemList();
                    // An empty id in StorageHelper is filled from the profile copy before the list
                    // is matched against it.
                    if (string.IsNullOrEmpty(StorageHelper.LCDCurrentModeId))
                    {
                        string profileLcdSettingsPath = Path.Combine(LCDDisplayUtility.GetShareFolder(), "profilelcdsettings.json");

                        if (File.Exists(profileLcdSettingsPath))
                        {
                            // This goes through DeserializeSettings, so a "$type" outside the
                            // allowed types throws and lands in the catch below, which resets
                            // everything.
                            var json = DeserializeSettings(File.ReadAllText(profileLcdSettingsPath), typeof(LCDProfileSetting));
                            LCDProfileSetting loadSetting = (LCDProfileSetting)json;
                            StorageHelper.LCDCurrentModeId = loadSetting.LCDCurrentModeId;
                        }
                        else
                        {
                            // With neither source of a current id, the share folder is deleted and
                            // rebuilt. The return skips the loading below and also skips
                            // GetFanTypeList.
                            DirectoryInfo dir = new DirectoryInfo(LCDDisplayUtility.SHARE_FOLDER);
                            if (dir.Exists)
                            {
                                Directory.Delete(dir.FullName, true);
                            }
                            CreateLCDDefaultFile();
                            return;
                        }
                    }

                    // Every item whose id equals the current id is marked checked; an id that
                    // matches nothing leaves all items unchecked.
                    foreach (var item in LCDConfiguredEffectItemList)
                    {
                        if (item.LCDEffectItemId == StorageHelper.LCDCurrentModeId)
                        {
                            item.IsChecked = true;
                        }
                    }

                    // Loads lcdsettings.json for the item whose id matches the current id; if
                    // reading or parsing fails, the catch below resets to the defaults.
                    CurrentLCDEffectModeItem = LoadLCDEffectSettings(LCDConfiguredEffectItemList.FirstOrDefault(x => x.LCDEffectItemId == StorageHelper.LCDCurrentModeId).LCDEffectItemId);
                    LCDPowerOnEffectItemList = LCDDisplayUtility.GetLCDPowerOnEffectItemList();
                    // An empty power-on list leaves CurrentLCDPowerOnEffecItem unchanged;
                    // otherwise the settings of the checked entry are loaded.
                    if (LCDPowerOnEffectItemList.Count > 0)
                    {
                        CurrentLCDPowerOnEffecItem = LoadLCDPowerOnEffectSettings(LCDPowerOnEffectItemList.FirstOrDefault(x => x.IsChecked == true).LCDEffectItemId);
                    }
                }
                catch (Exception ex)
                {
                    // Recovery path: it deletes LCDDisplayUtility.SHARE_FOLDER recursively,
                    // rebuilds the defaults, and only then logs the original exception.
                    DirectoryInfo dir = new DirectoryInfo(LCDDisplayUtility.SHARE_FOLDER);
                    if (dir.Exists)
                    {
                        Directory.Delete(dir.FullName, true);
                    }
                    CreateLCDDefaultFile();

                    OMENEventSource.Log.Error("LCDEffectUtility LCDEffectInit ex: " + ex.ToString());
                }
            }

            GetFanTypeList();
        }

        /// <summary>
        /// Rebuilds every default file, and the order of the calls matters. CreateLCDDefaultEffect
        /// sets CurrentLCDEffectModeItem, which CreateLCDConfiguredEffectItem then wraps and saves.
        /// The power-on list is written only if CurrentLCDPowerOnEffecItem is already set, because
        /// this method does not create one. The last two calls copy bundled media into the share
        /// folder.
        /// </summary>
        public static void CreateLCDDefaultFile()
        {
            CreateLCDDefaultEffect();
            CreateLCDConfiguredEffectItem();
            CreateLCDPowerOnEffectItem();
            CreateLCDOGHEventEffectItem();
            CreateLCDOffModeEffectItem();
        }

        /// <summary>
        /// Builds the default effect and a preview frame for it. After CreateLCDEffectByGUID fills
        /// the item, the checked image is drawn on a black 480 by 480 canvas at its stored X, Y,
        /// size and Angle, then rendered offscreen. The frame is saved as a GUID-named JPEG in the
        /// current folder and recorded as LCDCurrentSourcePath, and the item is written to
        /// lcdsettings.json.
        /// </summary>
        public static void CreateLCDDefaultEffect()
        {
            CreateLCDEffectByGUID(DEFAULT, LCDEffectMode.Image.ToString());
            // When no image is checked there is no preview and no save, and the item exists only
            // in memory.
            LCDEffectItemSetting setting = CurrentLCDEffectModeItem.ImageList.FirstOrDefault(x => x.IsChecked);
            if (setting == null)
            {
                return;
            }
            // Root element sized to the panel, so layout works inside a fixed 480 by 480 area.
            Grid rootGrid = new Grid()
            {
                Width = 480,
                Height = 480
            };

            Canvas formCanvas = new Canvas()
            {
                Background = Brushes.Black
            };


            // Wrapper sized from the stored setting. For a 1920 by 1080 source the stored Width is
            // 480 and the Height is 270, placed at (0, 0).
            ContentControl contentControl = new ContentControl()
            {
                Width = setting.Width,
                Height = setting.Height
            };
            Canvas.SetTop(contentControl, setting.Y);
            Canvas.SetLeft(contentControl, setting.X);

            #region Content
            BitmapImage backgroundImage = new BitmapImage();
            // OnLoad decodes the whole file during EndInit, so the stream can close when the using
            // block ends without losing the pixels.
            using (FileStream fileStream = new FileStream(setting.SourcePath, FileMode.Open))
            {
                backgroundImage.BeginInit();
                backgroundImage.StreamSource = fileStream;
                backgroundImage.CacheOption = BitmapCacheOption.OnLoad;
                backgroundImage.EndInit();
            }
            Image img = new Image()
            {
                Source = backgroundImage,
                Stretch = Stretch.Fill
            };
            // Freezing makes the bitmap read-only, so it can be used from any thread.
            backgroundImage.Freeze();
            RotateTransform rt = new RotateTransform(setting.Angle);
            contentControl.Content = img;
            // The origin (0.5, 0.5) rotates the image about its own center instead of its top-left
            // corner.
            contentControl.RenderTransformOrigin = new Point(0.5, 0.5);
            contentControl.RenderTransform = rt;

            formCanvas.Children.Add(contentControl);
            #endregion

            rootGrid.Children.Add(formCanvas);

            // The tree is never shown in a window, so Measure, Arrange and UpdateLayout must run
            // by hand. Without them the elements have no size and RenderTargetBitmap captures
            // nothing.
            Size size = new Size(480, 480);
            rootGrid.Measure(size);
            rootGrid.Arrange(new Rect(size));
            rootGrid.UpdateLayout();

            // At 96 DPI one device-independent unit equals one pixel, so the bitmap is exactly 480
            // by 480 pixels.
            RenderTargetBitmap rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
            // Only formCanvas is rendered, not rootGrid; here both cover the same 480 by 480 area.
            rtb.Render(formCanvas);
            using (MemoryStream ms = new MemoryStream())
            {
                // The WPF frame is encoded to BMP in memory so that System.Drawing.Bitmap can read
                // it and write the JPEG.
                var bmpEncoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                bmpEncoder.Frames.Add(BitmapFrame.Create(rtb));
                bmpEncoder.Save(ms);
                var bmp = new System.Drawing.Bitmap(ms);
                // The GUID file name keeps each preview unique inside the folder for this item and
                // mode.
                var screenshotPath = System.IO.Path.Combine(LCDDisplayUtility.GetCurrentFolder(CurrentLCDEffectModeItem.LCDEffectItemId, CurrentLCDEffectModeItem.LCDEffectMode), $"{Guid.NewGuid().ToString()}.jpg");
                bmp.Save(screenshotPath, System.Drawing.Imaging.ImageFormat.Jpeg);
                // The list is replaced rather than appended to, so only the new preview path is
                // kept.
                CurrentLCDEffectModeItem.LCDCurrentSourcePath = new List<string> { screenshotPath };
            }
            // The item is saved after the preview path is set, so lcdsettings.json records that
            // path.
            SaveLCDEffectSettings(CurrentLCDEffectModeItem);
        }

        /// <summary>
        /// Creates a new effect item with the given id and mode, replaces CurrentLCDEffectModeItem
        /// with it, and fills it with default media. For Image, GIF and Video it copies bundled
        /// assets into that item's source folder under fresh GUID names and builds one setting per
        /// copy, scaled to 480 wide. One default per mode is checked, then CPU monitoring, the
        /// Classic theme and ClockA are set. Nothing is written to the settings file here; the
        /// caller must call SaveLCDEffectSettings.
        /// </summary>
        public static void CreateLCDEffectByGUID(string guid, string effectMode)
        {
            CurrentLCDEffectModeItem = new LCDEffectItem(guid)
            {
                LCDEffectMode = effectMode
            };

            List<string> sourcePath = new List<string>();
            // The modes are processed in this order, and the same sourcePath list is cleared and
            // refilled for each mode.
            var effectModeListToProcess = new List<LCDEffectMode>
            {
                LCDEffectMode.Image,
                LCDEffectMode.GIF,
                LCDEffectMode.Video
            };

            foreach (var mode in effectModeListToProcess)
            {
                sourcePath.Clear();                
                // IsArcane changes only the GIF set: two extra arcane GIFs come before the two
                // common ones, while the images and videos are the same in both branches.
                if (SnowballLightingHelper.IsArcane)
                {
                    if (mode == LCDEffectMode.Image)
                    {
                        // Each path is built from the folder of the executing assembly, so the
                        // Assets folder must sit next to the module's DLL.
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image1.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image2.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image3.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image4.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image5.jpg");
                    }
                    else if (mode == LCDEffectMode.GIF)
                    {
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_arcane_gif1.gif");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_arcane_gif2.gif");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_gif1.gif");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_gif2.gif");
                    }
                    else if (mode == LCDEffectMode.Video)
                    {
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_video1.mp4");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_video2.mp4");
                    }
                }
                else
                {
                    if (mode == LCDEffectMode.Image)
                    {
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image1.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image2.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image3.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image4.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image5.jpg");
                    }
                    else if (mode == LCDEffectMode.GIF)
                    {
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_gif1.gif");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_gif2.gif");
                    }
                    else if (mode == LCDEffectMode.Video)
                    {
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_video1.mp4");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_video2.mp4");
                    }
                    
                }

                foreach (var path in sourcePath)
                {
                    FileInfo fileInfo = new FileInfo(path);
                    // A fresh GUID per file means copying the same asset again never collides; the
                    // same GUID also becomes the setting id.
                    string guid_file_name = Guid.NewGuid().ToString();
                    // The destination keeps the source extension, so a video lands in the mode's
                    // source folder as <guid>.mp4.
                    string destFile = $"{System.IO.Path.Combine(LCDDisplayUtility.GetSourceFolder(CurrentLCDEffectModeItem.LCDEffectItemId, mode), guid_file_name)}{fileInfo.Extension}";
                    // CopyTo does not overwrite; the new GUID name keeps the destination free.
                    fileInfo.CopyTo(destFile);

                    if (mode == LCDEffectMode.Video)
                    {
                        // The video's size comes from the FFMPEG decoder, because the WPF
                        // BitmapImage used for images cannot read an mp4.
                        double OriginalWidth = 0.0;
                        double OriginalHeight = 0.0;
                        // The using block disposes the reader, and Close releases the file before
                        // the setting is built.
                        using (Accord.Video.FFMPEG.VideoFileReader reader = new Accord.Video.FFMPEG.VideoFileReader())
                        {
                            reader.Open(destFile);
                            OriginalWidth = reader.Width;
                            OriginalHeight = reader.Height;
                            reader.Close();
                        }

                        // Width is fixed at 480 and Height keeps the aspect ratio, so 1280 by 720
                        // gives 480 * 0.5625 = 270. OriginalWidth and OriginalHeight are stored as
                        // 480 whatever the real size is.
                        LCDEffectItemSetting setting = new LCDEffectItemSetting(guid_file_name)
                        {
                            SourcePath = destFile,
                            OriginalWidth = 480,
                            OriginalHeight = 480,
                            Width = 480.0,
                            Height = 480 * (OriginalHeight / OriginalWidth),
                            X = 0.0,
                            Y = 0.0,
                            IsChecked = false,
                            IsDefaultSource = true,
                        };

                        // Only the copy of default_video1 starts checked.
                        if (path.Contains("default_video1"))
                        {
                            setting.IsChecked = true;
                        }

                        CurrentLCDEffectModeItem.VideoList.Add(setting);
                    }
                    else
                    {
                        // Images and GIFs are measured by decoding them with WPF. Width and Height
                        // are in device-independent units, which equal pixels for a 96 DPI file.
                        BitmapImage backgroundImage = new BitmapImage();
                        double OriginalWidth = 0.0;
                        double OriginalHeight = 0.0;
                        // OnLoad lets the using block close the copied file right after decoding.
                        using (FileStream fileStream = new FileStream(destFile, FileMode.Open))
                        {
                            backgroundImage.BeginInit();
                            backgroundImage.StreamSource = fileStream;
                            backgroundImage.CacheOption = BitmapCacheOption.OnLoad;
                            backgroundImage.EndInit();
                            OriginalWidth = backgroundImage.Width;
                            OriginalHeight = backgroundImage.Height;
                        }
                        // After this the bitmap is used for nothing but the width and height read
                        // above.
                        backgroundImage.Freeze();

                        LCDEffectItemSetting rsetting = new LCDEffectItemSetting(guid_file_name)
                        {
                            SourcePath = destFile,
                            OriginalWidth = 480,
                            OriginalHeight = 480,
                            Width = 480,
                            Height = 480 * (OriginalHeight / OriginalWidth),
                            X = 0.0,
                            Y = 0.0,
                            IsChecked = false,
                            IsDefaultSource = true,
                        };

                        if (mode == LCDEffectMode.Image)
                        {
                            // The default_image1 copy is checked and is the only entry added to
                            // SlideShowList; every image, that one included, still goes to
                            // ImageList.
                            if (path.Contains("default_image1"))
                            {
                                rsetting.IsChecked = true;
                                CurrentLCDEffectModeItem.SlideShowList.Add(rsetting);
                            }
                            CurrentLCDEffectModeItem.ImageList.Add(rsetting);
                        }
                        else if (mode == LCDEffectMode.GIF)
                        {
                            // Which GIF starts checked depends on IsArcane; in the arcane branch
                            // the plain default_gif1 copy stays unchecked.
                            if (SnowballLightingHelper.IsArcane)
                            {
                                if (path.Contains("default_arcane_gif1"))
                                {
                                    rsetting.IsChecked = true;
                                }
                            }
                            else
                            {
                                if (path.Contains("default_gif1"))
                                {
                                    rsetting.IsChecked = true;
                                }
                            }
                            CurrentLCDEffectModeItem.GIFList.Add(rsetting);
                        }

                    }
                }
            }

            // Defaults for the non-media modes: CPU is appended to the SystemMonitorMode
            // collection, and the theme and clock names are stored as enum strings.
            CurrentLCDEffectModeItem.SystemMonitorMode.Add(LCDSystemMonitorMode.CPU.ToString());
            CurrentLCDEffectModeItem.SystemMonitorTheme = LCDSystemMonitorTheme.Classic.ToString();
            CurrentLCDEffectModeItem.ClockTheme = LCDClockTheme.ClockA.ToString();
        }

        /// <summary>
        /// Power-on version of CreateLCDEffectByGUID. It replaces CurrentLCDPowerOnEffecItem with
        /// an item built with the extra true argument and copies only the Image and GIF defaults,
        /// into the power-on source folder. No video is read, no monitor or clock defaults are set,
        /// and nothing is saved here.
        /// </summary>
        public static void CreateLCDPowerOnEffectByGUID(string guid, string effectMode)
        {
            CurrentLCDPowerOnEffecItem = new LCDEffectItem(guid, true)
            {
                LCDEffectMode = effectMode
            };

            List<string> sourcePath = new List<string>();
            var effectModeListToProcess = new List<LCDEffectMode>
            {
                LCDEffectMode.Image,
                LCDEffectMode.GIF
            };

            // Same asset sets as CreateLCDEffectByGUID for images and GIFs, including the extra
            // GIFs when IsArcane is set.
            foreach (var mode in effectModeListToProcess)
            {
                sourcePath.Clear();
                if (SnowballLightingHelper.IsArcane)
                {
                    if (mode == LCDEffectMode.Image)
                    {
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image1.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image2.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image3.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image4.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image5.jpg");
                    }
                    else if (mode == LCDEffectMode.GIF)
                    {
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_arcane_gif1.gif");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_arcane_gif2.gif");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_gif1.gif");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_gif2.gif");
                    }
                }
                else
                {
                    if (mode == LCDEffectMode.Image)
                    {
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image1.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image2.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image3.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image4.jpg");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_image5.jpg");
                    }
                    else if (mode == LCDEffectMode.GIF)
                    {
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_gif1.gif");
                        sourcePath.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\default_gif2.gif");
                    }
                }

                foreach (var path in sourcePath)
                {
                    FileInfo fileInfo = new FileInfo(path);
                    string guid_file_name = Guid.NewGuid().ToString();
                    // GetPowerOnSourceFolder keeps the power-on copies apart from the copies made
                    // for the normal effect.
                    string destFile = $"{System.IO.Path.Combine(LCDDisplayUtility.GetPowerOnSourceFolder(CurrentLCDPowerOnEffecItem.LCDEffectItemId, mode), guid_file_name)}{fileInfo.Extension}";
                    fileInfo.CopyTo(destFile);                    

                    BitmapImage backgroundImage = new BitmapImage();
                    double OriginalWidth = 0.0;
                    double OriginalHeight = 0.0;
                    using (FileStream fileStream = new FileStream(destFile, FileMode.Open))
                    {
                        backgroundImage.BeginInit();
                        backgroundImage.StreamSource = fileStream;
                        backgroundImage.CacheOption = BitmapCacheOption.OnLoad;
                        backgroundImage.EndInit();
                        OriginalWidth = backgroundImage.Width;
                        OriginalHeight = backgroundImage.Height;
                    }
                    backgroundImage.Freeze();

                    // Same sizing rule as the normal effect: 480 wide, with the height scaled by
                    // the source's aspect ratio, so 600 by 400 gives 320.
                    LCDEffectItemSetting rsetting = new LCDEffectItemSetting(guid_file_name)
                    {
                        SourcePath = destFile,
                        OriginalWidth = 480,
                        OriginalHeight = 480,
                        Width = 480,
                        Height = 480 * (OriginalHeight / OriginalWidth),
                        X = 0.0,
                        Y = 0.0,
                        IsChecked = false,
                        IsDefaultSource = true,
                    };

                    if (mode == LCDEffectMode.Image)
                    {
                        // Same defaults as the normal effect: default_image1 is checked and added
                        // to SlideShowList, and the first GIF, which depends on IsArcane, is
                        // checked.
                        if (path.Contains("default_image1"))
                        {
                            rsetting.IsChecked = true;
                            CurrentLCDPowerOnEffecItem.SlideShowList.Add(rsetting);
                        }
                        CurrentLCDPowerOnEffecItem.ImageList.Add(rsetting);
                    }
                    else if (mode == LCDEffectMode.GIF)
                    {
                        if (SnowballLightingHelper.IsArcane)
                        {
                            if (path.Contains("default_arcane_gif1"))
                            {
                                rsetting.IsChecked = true;
                            }
                        }
                        else
                        {
                            if (path.Contains("default_gif1"))
                            {
                                rsetting.IsChecked = true;
                            }
                        }
                        CurrentLCDPowerOnEffecItem.GIFList.Add(rsetting);
                    }
                }
            }
                        
        }

        /// <summary>
        /// Starts a new configured list that holds only the current effect, checked, and writes it
        /// to globallcdsettings.json before updating StorageHelper. The stored id is DEFAULT
        /// whatever the current item's id is; the two match because CreateLCDDefaultFile builds the
        /// item with that id. Brightness 100 and rotation 0 are the reset values.
        /// </summary>
        public static void CreateLCDConfiguredEffectItem()
        {
            LCDConfiguredEffectItemList = new List<LCDConfiguredEffectItem>();
            LCDConfiguredEffectItemList.Add(new LCDConfiguredEffectItem(CurrentLCDEffectModeItem)
            {
                IsChecked = true
            });
            SaveLCDGlobalSettings();
            StorageHelper.LCDCurrentModeId = DEFAULT;
            StorageHelper.LCDOnOff = true;
            StorageHelper.LCDBrightness = 100;
            StorageHelper.LCDRotation = 0;
        }

        /// <summary>
        /// Writes a single checked entry as the power-on list only when a power-on item exists;
        /// when it is null nothing changes, and that includes the saved file.
        /// </summary>
        public static void CreateLCDPowerOnEffectItem()
        {
            if (CurrentLCDPowerOnEffecItem != null)
            {
                LCDPowerOnEffectItemList = new List<LCDPowerOnEffectItem>();
                LCDPowerOnEffectItemList.Add(new LCDPowerOnEffectItem(CurrentLCDPowerOnEffecItem)
                {
                    IsChecked = true
                });
                SaveLCDPowerOnSettings();
            }
        }

        /// <summary>
        /// Copies three bundled event videos into the share folder under fixed names, skipping any
        /// that already exist, so repeated calls keep the existing copies. A single try covers all
        /// three, so a failure on one copy stops the remaining ones and is only logged.
        /// </summary>
        public static void CreateLCDOGHEventEffectItem()
        {
            try
            {
                OMENEventSource.Log.Info("LCDEffectUtility CreateLCDOGHEventEffectItem");
                string destFile = string.Empty;

                FileInfo fileInfo = new FileInfo(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\LCD_Booster.mp4");
                // These destinations use fixed names in the share folder, unlike the GUID-named
                // effect media.
                destFile = Path.Combine(LCDDisplayUtility.GetShareFolder(), "LCD_Booster.mp4");
                if (!File.Exists(destFile))
                {
                    fileInfo.CopyTo(destFile);
                }

                fileInfo = new FileInfo(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\LCD_Clean.mp4");
                destFile = Path.Combine(LCDDisplayUtility.GetShareFolder(), "LCD_Clean.mp4");
                if (!File.Exists(destFile))
                {
                    fileInfo.CopyTo(destFile);
                }

                fileInfo = new FileInfo(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\LCD_Scan.mp4");
                destFile = Path.Combine(LCDDisplayUtility.GetShareFolder(), "LCD_Scan.mp4");
                if (!File.Exists(destFile))
                {
                    fileInfo.CopyTo(destFile);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDEffectUtility CreateLCDOGHEventEffectItem ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Copies the bundled LCD_Off.jpg into the share folder once; an existing copy is left as
        /// it is, and errors are only logged.
        /// </summary>
        public static void CreateLCDOffModeEffectItem()
        {
            try
            {
                OMENEventSource.Log.Info("LCDEffectUtility CreateLCDOffModeEffectItem");
                string destFile = string.Empty;

                FileInfo fileInfo = new FileInfo(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assets\\LCDDisplaySource\\LCD_Off.jpg");
                destFile = Path.Combine(LCDDisplayUtility.GetShareFolder(), "LCD_Off.jpg");
                if (!File.Exists(destFile))
                {
                    fileInfo.CopyTo(destFile);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDEffectUtility CreateLCDOffModeEffectItem ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Reads lcdsettings.json from the id's settings folder and deserializes it through the
        /// "$type" check; a missing file or a rejected type throws to the caller.
        /// </summary>
        public static LCDEffectItem LoadLCDEffectSettings(string id)
        {
            var json = DeserializeSettings(File.ReadAllText(Path.Combine(LCDDisplayUtility.GetSettingFolder(id), JSON_NAME)), typeof(LCDEffectItem));
            return (LCDEffectItem)json;
        }

        /// <summary>
        /// Same as LoadLCDEffectSettings, but it reads lcdpoweronsettings.json from the power-on
        /// settings folder.
        /// </summary>
        public static LCDEffectItem LoadLCDPowerOnEffectSettings(string id)
        {
            var json = DeserializeSettings(File.ReadAllText(Path.Combine(LCDDisplayUtility.GetPowerOnSettingFolder(id), JSON_POWERON_NAME)), typeof(LCDEffectItem));
            return (LCDEffectItem)json;
        }

        /// <summary>
        /// Works in two passes over the JSON. First it walks every property named "$type" at any
        /// depth, resolves the name, and throws JsonSerializationException if the type fails
        /// IsSettingsType, so one bad type rejects the whole document. Only then does Json.NET
        /// deserialize with TypeNameHandling.Auto, which honors those same names. A top-level value
        /// that is neither an object nor an array skips the scan.
        /// </summary>
        private static object DeserializeSettings(string json, Type type)
        {
            if (JToken.Parse(json) is JContainer root)
            {
                foreach (var property in root.Descendants().OfType<JProperty>().Where(p => p.Name == "$type"))
                {
                    // With throwOnError set to false, an unresolvable name gives null, and
                    // IsSettingsType rejects null.
                    Type bound = Type.GetType((string)property.Value, ResolveLoadedAssembly, null, false);
                    if (!IsSettingsType(bound))
                    {
                        throw new JsonSerializationException($"Type '{property.Value}' is not allowed in LCD settings.");
                    }
                }
            }
            // TypeNameHandling.Auto is needed to rebuild the derived types that the Save methods
            // recorded with "$type".
            return JsonConvert.DeserializeObject(json, type, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto });
        }

        /// <summary>
        /// Prefers an already loaded assembly with the same simple name, whatever its version, and
        /// falls back to Assembly.Load for anything not yet loaded.
        /// </summary>
        private static Assembly ResolveLoadedAssembly(AssemblyName name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name) ?? Assembly.Load(name);
        }

        /// <summary>
        /// Allow-list used for "$type" values. It accepts primitives, string, decimal, DateTime,
        /// Guid and any type whose namespace starts with "IXVEVO.Omen.". Arrays and generics are
        /// accepted only when every element or argument type also passes, so
        /// List&lt;Dictionary&lt;string, X&gt;&gt; is checked down to X.
        /// </summary>
        private static bool IsSettingsType(Type type)
        {
            // Unresolved names arrive here as null and are rejected.
            if (type == null)
            {
                return false;
            }
            if (type.IsArray)
            {
                // An array is allowed only if its element type is allowed, so X[][] recurses twice
                // down to X.
                return IsSettingsType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                // The generic definition must itself be Nullable<>, a collection from one of these
                // two framework namespaces, or a type under the module's own namespace prefix.
                // Dictionary<string, int>, for example, passes on its definition and on both
                // arguments.
                bool definitionAllowed = definition == typeof(Nullable<>)
                    || definition.Namespace == "System.Collections.Generic"
                    || definition.Namespace == "System.Collections.ObjectModel"
                    || (definition.Namespace != null && definition.Namespace.StartsWith("IXVEVO.Omen.", StringComparison.Ordinal));
                return definitionAllowed && type.GetGenericArguments().All(IsSettingsType);
            }
            // For non-generic types, primitives such as int and bool pass, as do the listed
            // framework types and types under the module's namespace prefix; any other type is
            // rejected.
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid)
                || (type.Namespace != null && type.Namespace.StartsWith("IXVEVO.Omen.", StringComparison.Ordinal));
        }

        /// <summary>
        /// Replaces globallcdsettings.json with the whole configured list. TypeNameHandling.Auto
        /// adds "$type" only where an object's runtime type differs from its declared type, and
        /// DeserializeSettings checks those entries on load.
        /// </summary>
        public static void SaveLCDGlobalSettings()
        {            
            File.WriteAllText(Path.Combine(LCDDisplayUtility.GetShareFolder(), "globallcdsettings.json"), JsonConvert.SerializeObject(LCDConfiguredEffectItemList, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto, Formatting = Formatting.Indented }));            
        }

        /// <summary>
        /// The list file goes to the boot folder as poweronlcdsettings.json, not to the share
        /// folder that holds the global list.
        /// </summary>
        public static void SaveLCDPowerOnSettings()
        {            
            File.WriteAllText(Path.Combine(LCDDisplayUtility.GetBootFolder(), "poweronlcdsettings.json"), JsonConvert.SerializeObject(LCDPowerOnEffectItemList, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto, Formatting = Formatting.Indented }));
        }

        /// <summary>
        /// Writes one effect to lcdsettings.json in its own settings folder, the file that
        /// LoadLCDEffectSettings reads back.
        /// </summary>
        public static void SaveLCDEffectSettings(LCDEffectItem effectItem)
        {            
            File.WriteAllText(Path.Combine(LCDDisplayUtility.GetSettingFolder(effectItem.LCDEffectItemId), JSON_NAME), JsonConvert.SerializeObject(effectItem, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto, Formatting = Formatting.Indented }));
        }

        /// <summary>
        /// Power-on counterpart that writes lcdpoweronsettings.json into the power-on settings
        /// folder.
        /// </summary>
        public static void SaveLCDPowerOnEffectSettings(LCDEffectItem effectItem)
        {            
            File.WriteAllText(Path.Combine(LCDDisplayUtility.GetPowerOnSettingFolder(effectItem.LCDEffectItemId), JSON_POWERON_NAME), JsonConvert.SerializeObject(effectItem, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto, Formatting = Formatting.Indented }));
        }

        /// <summary>
        /// Asks the background side to clean a source folder by sending it the path of the current
        /// item's settings JSON; isPowerOn picks the normal or the power-on command and path. Any
        /// exception, such as the one a null current item causes, is logged and not rethrown.
        /// </summary>
        public static void SourceFolderClean(bool isPowerOn = false)
        {
            try
            {
                OMENEventSource.Log.Info($"LCDEffectUtility SourceFolderClean isPowerOn: {isPowerOn}");
                if (!isPowerOn)
                {
                    var settingPath = Path.Combine(LCDDisplayUtility.GetSettingFolder(CurrentLCDEffectModeItem.LCDEffectItemId), JSON_NAME);
                    LCDSendParameter lCDSendParameter = new LCDSendParameter()
                    {
                        SourceFolderCleanPath = settingPath
                    };
                    LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.SourceFolderClean, lCDSendParameter);
                }
                else
                {
                    var settingPath = Path.Combine(LCDDisplayUtility.GetPowerOnSettingFolder(CurrentLCDPowerOnEffecItem.LCDEffectItemId), JSON_POWERON_NAME);
                    LCDSendParameter lCDSendParameter = new LCDSendParameter()
                    {
                        SourceFolderCleanPath = settingPath
                    };
                    LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.PowerOnSourceFolderClean, lCDSendParameter);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDEffectUtility SourceFolderClean ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Draws one 480 by 480 system-monitor frame. The theme string picks a base style from the
        /// application resources, and an LCDThemeItem is filled for the chosen mode from the cached
        /// CPU, GPU or fan readings or from RAM or disk data. The styled control is then laid out
        /// and rendered offscreen. An unknown theme returns null, and any exception, such as a fan
        /// index out of range, is logged and also returns null.
        /// </summary>
        public static ImageSource GetSystemMonitorThemeSource(string systemMonitorTheme, string systemMonitorMode)
        {
            try
            {
                OMENEventSource.Log.Info($"LCDEffectUtility GetSystemMonitorThemeSource");
                if (systemMonitorTheme == LCDSystemMonitorTheme.Classic.ToString())
                {
                    // The style comes from Application.Current.Resources, so this must run where
                    // the application's resources are loaded; a missing key gives a null Style.
                    Style contentStyle = Application.Current.Resources["ClassicThemeStyle"] as Style;
                    ContentControl contentControl = new ContentControl()
                    {
                        Width = 480,
                        Height = 480,
                        Style = contentStyle
                    };

                    // Placeholder values stay on screen when the mode matches no branch: "--" text
                    // and a Usage of 0.
                    LCDThemeItem lcdThemeItem = new LCDThemeItem()
                    {
                        Usage = 0,
                        MenuFontSize = 140,
                        MenuPercentage = "--",
                        MenuDescriptionFontSize = 40,
                        MenuDetail = "--",
                        MenuDetailFontSize = 70,
                    };

                    // Modes are compared with enum names, so the string must match exactly, as in
                    // "CPU".
                    if (systemMonitorMode == LCDSystemMonitorMode.CPU.ToString())
                    {
                        lcdThemeItem.Usage = _cpu_Perf_Data.UsageInt;
                        lcdThemeItem.MenuPercentage = _cpu_Perf_Data.UsageString;
                        lcdThemeItem.MenuDescription = Resources.Text_CPU_Utilization;
                        lcdThemeItem.MenuDetailVisibility = Visibility.Visible;

                        // A TemperatureInt of -1 shows "--°C", while 65 shows "65°C".
                        lcdThemeItem.MenuDetail = ((_cpu_Perf_Data.TemperatureInt.ToString() == "-1") ? "--" : _cpu_Perf_Data.TemperatureInt.ToString()) + $"°C";
                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.GPU.ToString())
                    {
                        lcdThemeItem.Usage = _gpu_Perf_Data.UsageInt;
                        lcdThemeItem.MenuPercentage = _gpu_Perf_Data.UsageString;
                        lcdThemeItem.MenuDescription = Resources.Text_GpuUsage;
                        lcdThemeItem.MenuDetailVisibility = Visibility.Visible;

                        lcdThemeItem.MenuDetail = ((_gpu_Perf_Data.TemperatureInt.ToString() == "-1") ? "--" : _gpu_Perf_Data.TemperatureInt.ToString()) + $"°C";
                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.Ram.ToString())
                    {
                        // A -1 from GetRamData shows "--" as text; other values get a percent
                        // sign, so 42 gives "42%".
                        int ram = LCDDisplayUtility.GetRamData();
                        lcdThemeItem.Usage = ram;
                        lcdThemeItem.MenuPercentage = ram.ToString() == "-1" ? "--" : ram.ToString() + $"%";
                        lcdThemeItem.MenuDescription = Resources.Text_RAMUTILIZATION;
                    }
                    else if (systemMonitorMode.Contains(LCDSystemMonitorMode.Fan.ToString()))
                    {
                        // The branch test uses Contains, not equality, so any mode that holds
                        // "Fan", such as "Fan_2", lands here. The fan style is set first and stays
                        // in place if the index part is missing.
                        Style fanStyle = Application.Current.Resources["ClassicThemeStyle_GPU_FAN"] as Style;
                        contentControl.Style = fanStyle;

                        var fanIndexInfo = systemMonitorMode.Split('_');
                        // Only a mode with exactly one underscore is parsed, so "Fan_1" gives
                        // index 1; "Fan" alone keeps the default text values.
                        if (fanIndexInfo.Count() == 2)
                        {
                            // Convert.ToInt32 throws on a non-numeric suffix. That error, and an
                            // index beyond DTFanCollection or FanSpeedList, both end in the catch
                            // with a null result.
                            int fanIndex = Convert.ToInt32(fanIndexInfo[1]);
                            lcdThemeItem.MenuFontSize = 45;
                            lcdThemeItem.MenuDescriptionFontSize = 40;
                            lcdThemeItem.MenuDetailFontSize = 40;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            lcdThemeItem.MenuDetail = "RPM";
                            lcdThemeItem.MenuPercentage = DTFanCollection[fanIndex].FanName;
                            // An empty or missing speed list shows "--" and a Usage of 0, while
                            // the fan name is still shown.
                            if (_fan_Perf_Data.FanSpeedList != null && _fan_Perf_Data.FanSpeedList.Count > 0)
                            {
                                // The reading times 100 becomes the RPM text, and Usage reduces
                                // back to the reading: 42 gives "4200" and a Usage of 4200 * 100 /
                                // 10000 = 42.
                                int FanSpeedValue = _fan_Perf_Data.FanSpeedList[fanIndex] * 100;
                                lcdThemeItem.Usage = FanSpeedValue * 100 / 10000;
                                lcdThemeItem.MenuDescription = FanSpeedValue.ToString();
                            }
                            else
                            {
                                lcdThemeItem.Usage = 0;
                                lcdThemeItem.MenuDescription = "--";
                            }

                            // Classic picks a fan style by fan type. GPU and CPU get their own
                            // styles, AUX, OTHER and Unsupported share the Other style, and any
                            // other type keeps the GPU fan style set above.
                            if (DTFanCollection[fanIndex].FanType == FanType.Gpu)
                            {
                                contentControl.Style = Application.Current.Resources["ClassicThemeStyle_GPU_FAN"] as Style;
                            }
                            else if (DTFanCollection[fanIndex].FanType == FanType.Cpu)
                            {
                                contentControl.Style = Application.Current.Resources["ClassicThemeStyle_CPU_FAN"] as Style;
                            }
                            else if (DTFanCollection[fanIndex].FanType == FanType.AUX)
                            {
                                contentControl.Style = Application.Current.Resources["ClassicThemeStyle_Other_FAN"] as Style;
                            }
                            else if (DTFanCollection[fanIndex].FanType == FanType.OTHER)
                            {
                                contentControl.Style = Application.Current.Resources["ClassicThemeStyle_Other_FAN"] as Style;
                            }
                            else if (DTFanCollection[fanIndex].FanType == FanType.Unsupported)
                            {
                                contentControl.Style = Application.Current.Resources["ClassicThemeStyle_Other_FAN"] as Style;
                            }
                        }

                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.Storage.ToString())
                    {
                        Style storageStyle = Application.Current.Resources["ClassicThemeStyle_Storage"] as Style;
                        contentControl.Style = storageStyle;
                        // Storage mode binds a list of per-disk items instead of a single usage
                        // value.
                        lcdThemeItem.MenuDataItemList = LCDDisplayUtility.GetDiskPerformanceItem();
                        lcdThemeItem.MenuDescription = Resources.Text_Storage;
                    }

                    // DataContext is set after every field is filled, so the style's bindings read
                    // the final values during layout.
                    contentControl.DataContext = lcdThemeItem;

                    // Layout must run by hand because the control is never added to a window; the
                    // render is 480 by 480 pixels at 96 DPI.
                    Size size = new Size(480, 480);
                    contentControl.Measure(size);
                    contentControl.Arrange(new Rect(size));
                    contentControl.UpdateLayout();

                    RenderTargetBitmap rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(contentControl);

                    // BitmapFrame wraps the rendered bitmap as an ImageSource for the caller.
                    return BitmapFrame.Create(rtb);
                }
                else if (systemMonitorTheme == LCDSystemMonitorTheme.BloodTank.ToString())
                {
                    // BloodTank uses a smaller main font (120) and a single fan style for every
                    // fan type.
                    Style contentStyle = Application.Current.Resources["BloodTankThemeStyle"] as Style;
                    ContentControl contentControl = new ContentControl()
                    {
                        Width = 480,
                        Height = 480,
                        Style = contentStyle
                    };

                    LCDThemeItem lcdThemeItem = new LCDThemeItem()
                    {
                        Usage = 0,
                        MenuFontSize = 120,
                        MenuPercentage = "--",
                        MenuDescriptionFontSize = 40,
                        MenuDetail = "--",
                        MenuDetailFontSize = 70,
                    };

                    if (systemMonitorMode == LCDSystemMonitorMode.CPU.ToString())
                    {
                        lcdThemeItem.Usage = _cpu_Perf_Data.UsageInt;
                        lcdThemeItem.MenuPercentage = _cpu_Perf_Data.UsageString;
                        lcdThemeItem.MenuDescription = Resources.Text_CPU_Utilization;
                        lcdThemeItem.MenuDetailVisibility = Visibility.Visible;

                        lcdThemeItem.MenuDetail = ((_cpu_Perf_Data.TemperatureInt.ToString() == "-1") ? "--" : _cpu_Perf_Data.TemperatureInt.ToString()) + $"°C";
                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.GPU.ToString())
                    {
                        lcdThemeItem.Usage = _gpu_Perf_Data.UsageInt;
                        lcdThemeItem.MenuPercentage = _gpu_Perf_Data.UsageString;
                        lcdThemeItem.MenuDescription = Resources.Text_GpuUsage;
                        lcdThemeItem.MenuDetailVisibility = Visibility.Visible;

                        lcdThemeItem.MenuDetail = ((_gpu_Perf_Data.TemperatureInt.ToString() == "-1") ? "--" : _gpu_Perf_Data.TemperatureInt.ToString()) + $"°C";
                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.Ram.ToString())
                    {
                        int ram = LCDDisplayUtility.GetRamData();
                        lcdThemeItem.Usage = ram;
                        lcdThemeItem.MenuPercentage = ram.ToString() == "-1" ? "--" : ram.ToString() + $"%";
                        lcdThemeItem.MenuDescription = Resources.Text_RAMUTILIZATION;
                    }
                    else if (systemMonitorMode.Contains(LCDSystemMonitorMode.Fan.ToString()))
                    {
                        // Unlike Classic, no switch on fan type follows, and every fan uses
                        // BloodTankThemeStyle_FAN.
                        Style fanStyle = Application.Current.Resources["BloodTankThemeStyle_FAN"] as Style;
                        contentControl.Style = fanStyle;

                        var fanIndexInfo = systemMonitorMode.Split('_');
                        if (fanIndexInfo.Count() == 2)
                        {
                            int fanIndex = Convert.ToInt32(fanIndexInfo[1]);
                            // Fan text sizes for this theme are 50 for the name and the RPM value
                            // and 35 for the "RPM" label.
                            lcdThemeItem.MenuFontSize = 50;
                            lcdThemeItem.MenuDescriptionFontSize = 50;
                            lcdThemeItem.MenuDetailFontSize = 35;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            lcdThemeItem.MenuDetail = "RPM";
                            lcdThemeItem.MenuPercentage = DTFanCollection[fanIndex].FanName;
                            if (_fan_Perf_Data.FanSpeedList != null && _fan_Perf_Data.FanSpeedList.Count > 0)
                            {
                                int FanSpeedValue = _fan_Perf_Data.FanSpeedList[fanIndex] * 100;
                                lcdThemeItem.Usage = FanSpeedValue * 100 / 10000;
                                lcdThemeItem.MenuDescription = FanSpeedValue.ToString();
                            }
                            else
                            {
                                lcdThemeItem.Usage = 0;
                                lcdThemeItem.MenuDescription = "--";
                            }
                        }

                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.Storage.ToString())
                    {
                        Style storageStyle = Application.Current.Resources["BloodTankThemeStyle_Storage"] as Style;
                        contentControl.Style = storageStyle;
                        lcdThemeItem.MenuDataItemList = LCDDisplayUtility.GetDiskPerformanceItem();
                        lcdThemeItem.MenuDescription = Resources.Text_Storage;
                    }

                    contentControl.DataContext = lcdThemeItem;

                    Size size = new Size(480, 480);
                    contentControl.Measure(size);
                    contentControl.Arrange(new Rect(size));
                    contentControl.UpdateLayout();

                    RenderTargetBitmap rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(contentControl);

                    return BitmapFrame.Create(rtb);
                }
                else if (systemMonitorTheme == LCDSystemMonitorTheme.GradientScale.ToString())
                {
                    // GradientScale binds Usage as the unfilled share, so every value is 100 minus
                    // the reading, and the default of 100 equals a reading of 0.
                    Style contentStyle = Application.Current.Resources["GradientScaleThemeStyle"] as Style;
                    ContentControl contentControl = new ContentControl()
                    {
                        Width = 480,
                        Height = 480,
                        Style = contentStyle
                    };

                    LCDThemeItem lcdThemeItem = new LCDThemeItem()
                    {
                        Usage = 100,
                        MenuFontSize = 140,
                        MenuPercentage = "--",
                        MenuDescriptionFontSize = 40,
                        MenuDetail = "--",
                        MenuDetailFontSize = 70,
                    };

                    if (systemMonitorMode == LCDSystemMonitorMode.CPU.ToString())
                    {
                        // A CPU reading of 30% gives a Usage of 70, while the text still shows the
                        // reading itself.
                        lcdThemeItem.Usage = 100 - _cpu_Perf_Data.UsageInt;
                        lcdThemeItem.MenuPercentage = _cpu_Perf_Data.UsageString;
                        lcdThemeItem.MenuDescription = Resources.Text_CPU_Utilization;
                        lcdThemeItem.MenuDetailVisibility = Visibility.Visible;

                        lcdThemeItem.MenuDetail = ((_cpu_Perf_Data.TemperatureInt.ToString() == "-1") ? "--" : _cpu_Perf_Data.TemperatureInt.ToString()) + $"°C";
                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.GPU.ToString())
                    {
                        lcdThemeItem.Usage = 100 - _gpu_Perf_Data.UsageInt;
                        lcdThemeItem.MenuPercentage = _gpu_Perf_Data.UsageString;
                        lcdThemeItem.MenuDescription = Resources.Text_GpuUsage;
                        lcdThemeItem.MenuDetailVisibility = Visibility.Visible;

                        lcdThemeItem.MenuDetail = ((_gpu_Perf_Data.TemperatureInt.ToString() == "-1") ? "--" : _gpu_Perf_Data.TemperatureInt.ToString()) + $"°C";
                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.Ram.ToString())
                    {
                        int ram = LCDDisplayUtility.GetRamData();
                        // RAM is inverted the same way, so 42 gives a Usage of 58.
                        lcdThemeItem.Usage = 100 - ram;
                        lcdThemeItem.MenuPercentage = ram.ToString() == "-1" ? "--" : ram.ToString() + $"%";
                        lcdThemeItem.MenuDescription = Resources.Text_RAMUTILIZATION;
                    }
                    else if (systemMonitorMode.Contains(LCDSystemMonitorMode.Fan.ToString()))
                    {
                        Style fanStyle = Application.Current.Resources["GradientScaleThemeStyle_GPU_FAN"] as Style;
                        contentControl.Style = fanStyle;

                        var fanIndexInfo = systemMonitorMode.Split('_');
                        if (fanIndexInfo.Count() == 2)
                        {
                            int fanIndex = Convert.ToInt32(fanIndexInfo[1]);
                            lcdThemeItem.MenuFontSize = 45;
                            lcdThemeItem.MenuDescriptionFontSize = 40;
                            lcdThemeItem.MenuDetailFontSize = 40;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            lcdThemeItem.MenuDetail = "RPM";
                            lcdThemeItem.MenuPercentage = DTFanCollection[fanIndex].FanName;
                            if (_fan_Perf_Data.FanSpeedList != null && _fan_Perf_Data.FanSpeedList.Count > 0)
                            {
                                int FanSpeedValue = _fan_Perf_Data.FanSpeedList[fanIndex] * 100;
                                // A fan reading of 42 gives "4200" as text and a Usage of 100 - 42
                                // = 58; with no readings, Usage is 100.
                                lcdThemeItem.Usage = 100 - FanSpeedValue * 100 / 10000;
                                lcdThemeItem.MenuDescription = FanSpeedValue.ToString();
                            }
                            else
                            {
                                lcdThemeItem.Usage = 100;
                                lcdThemeItem.MenuDescription = "--";
                            }


                            // Same switch on fan type as Classic, using the GradientScale resource
                            // keys.
                            if (DTFanCollection[fanIndex].FanType == FanType.Gpu)
                            {
                                contentControl.Style = Application.Current.Resources["GradientScaleThemeStyle_GPU_FAN"] as Style;
                            }
                            else if (DTFanCollection[fanIndex].FanType == FanType.Cpu)
                            {
                                contentControl.Style = Application.Current.Resources["GradientScaleThemeStyle_CPU_FAN"] as Style;
                            }
                            else if (DTFanCollection[fanIndex].FanType == FanType.AUX)
                            {
                                contentControl.Style = Application.Current.Resources["GradientScaleThemeStyle_Other_FAN"] as Style;
                            }
                            else if (DTFanCollection[fanIndex].FanType == FanType.OTHER)
                            {
                                contentControl.Style = Application.Current.Resources["GradientScaleThemeStyle_Other_FAN"] as Style;
                            }
                            else if (DTFanCollection[fanIndex].FanType == FanType.Unsupported)
                            {
                                contentControl.Style = Application.Current.Resources["GradientScaleThemeStyle_Other_FAN"] as Style;
                            }
                        }

                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.Storage.ToString())
                    {
                        Style storageStyle = Application.Current.Resources["GradientScaleThemeStyle_Storage"] as Style;
                        contentControl.Style = storageStyle;
                        lcdThemeItem.MenuDataItemList = LCDDisplayUtility.GetDiskPerformanceItem();
                        lcdThemeItem.MenuDescription = Resources.Text_Storage;
                    }

                    contentControl.DataContext = lcdThemeItem;

                    Size size = new Size(480, 480);
                    contentControl.Measure(size);
                    contentControl.Arrange(new Rect(size));
                    contentControl.UpdateLayout();

                    RenderTargetBitmap rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(contentControl);

                    return BitmapFrame.Create(rtb);
                }
                else if (systemMonitorTheme == LCDSystemMonitorTheme.BlurLight.ToString())
                {
                    // BlurLight follows the BloodTank layout: main font 120, plain usage values
                    // and a single fan style.
                    Style contentStyle = Application.Current.Resources["BlurLightThemeStyle"] as Style;
                    ContentControl contentControl = new ContentControl()
                    {
                        Width = 480,
                        Height = 480,
                        Style = contentStyle
                    };

                    LCDThemeItem lcdThemeItem = new LCDThemeItem()
                    {
                        Usage = 0,
                        MenuFontSize = 120,
                        MenuPercentage = "--",
                        MenuDescriptionFontSize = 40,
                        MenuDetail = "--",
                        MenuDetailFontSize = 70,
                    };

                    if (systemMonitorMode == LCDSystemMonitorMode.CPU.ToString())
                    {
                        lcdThemeItem.Usage = _cpu_Perf_Data.UsageInt;
                        lcdThemeItem.MenuPercentage = _cpu_Perf_Data.UsageString;
                        lcdThemeItem.MenuDescription = Resources.Text_CPU_Utilization;
                        lcdThemeItem.MenuDetailVisibility = Visibility.Visible;

                        lcdThemeItem.MenuDetail = ((_cpu_Perf_Data.TemperatureInt.ToString() == "-1") ? "--" : _cpu_Perf_Data.TemperatureInt.ToString()) + $"°C";
                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.GPU.ToString())
                    {
                        lcdThemeItem.Usage = _gpu_Perf_Data.UsageInt;
                        lcdThemeItem.MenuPercentage = _gpu_Perf_Data.UsageString;
                        lcdThemeItem.MenuDescription = Resources.Text_GpuUsage;
                        lcdThemeItem.MenuDetailVisibility = Visibility.Visible;

                        lcdThemeItem.MenuDetail = ((_gpu_Perf_Data.TemperatureInt.ToString() == "-1") ? "--" : _gpu_Perf_Data.TemperatureInt.ToString()) + $"°C";
                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.Ram.ToString())
                    {
                        int ram = LCDDisplayUtility.GetRamData();
                        lcdThemeItem.Usage = ram;
                        lcdThemeItem.MenuPercentage = ram.ToString() == "-1" ? "--" : ram.ToString() + $"%";
                        lcdThemeItem.MenuDescription = Resources.Text_RAMUTILIZATION;
                    }
                    else if (systemMonitorMode.Contains(LCDSystemMonitorMode.Fan.ToString()))
                    {
                        // Every fan type shares BlurLightThemeStyle_FAN.
                        Style fanStyle = Application.Current.Resources["BlurLightThemeStyle_FAN"] as Style;
                        contentControl.Style = fanStyle;

                        var fanIndexInfo = systemMonitorMode.Split('_');
                        if (fanIndexInfo.Count() == 2)
                        {
                            int fanIndex = Convert.ToInt32(fanIndexInfo[1]);
                            lcdThemeItem.MenuFontSize = 50;
                            lcdThemeItem.MenuDescriptionFontSize = 50;
                            lcdThemeItem.MenuDetailFontSize = 35;
                            lcdThemeItem.MenuDetailVisibility = Visibility.Visible;
                            lcdThemeItem.MenuDetail = "RPM";
                            lcdThemeItem.MenuPercentage = DTFanCollection[fanIndex].FanName;
                            if (_fan_Perf_Data.FanSpeedList != null && _fan_Perf_Data.FanSpeedList.Count > 0)
                            {
                                int FanSpeedValue = _fan_Perf_Data.FanSpeedList[fanIndex] * 100;
                                lcdThemeItem.Usage = FanSpeedValue * 100 / 10000;
                                lcdThemeItem.MenuDescription = FanSpeedValue.ToString();
                            }
                            else
                            {
                                lcdThemeItem.Usage = 0;
                                lcdThemeItem.MenuDescription = "--";
                            }
                        }

                    }
                    else if (systemMonitorMode == LCDSystemMonitorMode.Storage.ToString())
                    {
                        Style storageStyle = Application.Current.Resources["BlurLightThemeStyle_Storage"] as Style;
                        contentControl.Style = storageStyle;
                        lcdThemeItem.MenuDataItemList = LCDDisplayUtility.GetDiskPerformanceItem();
                        lcdThemeItem.MenuDescription = Resources.Text_Storage;
                    }

                    contentControl.DataContext = lcdThemeItem;

                    Size size = new Size(480, 480);
                    contentControl.Measure(size);
                    contentControl.Arrange(new Rect(size));
                    contentControl.UpdateLayout();

                    RenderTargetBitmap rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(contentControl);

                    return BitmapFrame.Create(rtb);
                }

                // Reached only for a theme name that matches none of the four.
                return null;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDEffectUtility GetSystemMonitorThemeSource ex: " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Draws one 480 by 480 clock frame from the local time. ClockA and ClockB bind two-digit
        /// hour and minute text, while ClockC, ClockD and ClockE bind hand angles in degrees. An
        /// unknown theme returns null, and exceptions are logged and return null.
        /// </summary>
        public static ImageSource GetClockThemeSource(string clockTheme)
        {
            try
            {
                OMENEventSource.Log.Info($"LCDEffectUtility GetClockThemeSource");

                if (clockTheme == LCDClockTheme.ClockA.ToString())
                {
                    Style contentStyle = Application.Current.Resources["ClockAThemeStyle"] as Style;
                    ContentControl contentControl = new ContentControl()
                    {
                        Width = 480,
                        Height = 480,
                        Style = contentStyle
                    };

                    // The hour is the 24-hour value with two digits, so 9:05 gives "09" and "05"
                    // and 21:05 gives "21".
                    LCDThemeItem lcdThemeItem = new LCDThemeItem()
                    {
                        MenuFontSize = 90,
                        MenuPercentage = DateTime.Now.Hour.ToString("00"),
                        MenuDescriptionFontSize = 90,
                        MenuDescription = DateTime.Now.Minute.ToString("00"),
                    };
                    contentControl.DataContext = lcdThemeItem;

                    Size size = new Size(480, 480);
                    contentControl.Measure(size);
                    contentControl.Arrange(new Rect(size));
                    contentControl.UpdateLayout();

                    RenderTargetBitmap rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(contentControl);

                    return BitmapFrame.Create(rtb);
                }
                else if (clockTheme == LCDClockTheme.ClockB.ToString())
                {
                    Style contentStyle = Application.Current.Resources["ClockBThemeStyle"] as Style;
                    ContentControl contentControl = new ContentControl()
                    {
                        Width = 480,
                        Height = 480,
                        Style = contentStyle
                    };

                    // Same text binding as ClockA; only the style differs.
                    LCDThemeItem lcdThemeItem = new LCDThemeItem()
                    {
                        MenuFontSize = 90,
                        MenuPercentage = DateTime.Now.Hour.ToString("00"),
                        MenuDescriptionFontSize = 90,
                        MenuDescription = DateTime.Now.Minute.ToString("00"),
                    };
                    contentControl.DataContext = lcdThemeItem;

                    Size size = new Size(480, 480);
                    contentControl.Measure(size);
                    contentControl.Arrange(new Rect(size));
                    contentControl.UpdateLayout();

                    RenderTargetBitmap rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(contentControl);

                    return BitmapFrame.Create(rtb);
                }
                else if (clockTheme == LCDClockTheme.ClockC.ToString())
                {
                    Style contentStyle = Application.Current.Resources["ClockCThemeStyle"] as Style;
                    ContentControl contentControl = new ContentControl()
                    {
                        Width = 480,
                        Height = 480,
                        Style = contentStyle
                    };

                    // DateTime.Now is read once, so all three hands use the same instant.
                    DateTime now = DateTime.Now;
                    int second = now.Second;
                    // Angles are in degrees: at 15:20:30 the second hand is 30 * 6 = 180 and the
                    // minute hand is (20 * 60 + 30) * 0.1 = 123.
                    double secondAngle = second * 6.0;
                    int minute = now.Minute;
                    double minuteAngle = (minute * 60 + second) * 0.1;
                    // Hour % 12 folds 24-hour time onto the dial, so 15:20:30 gives 3 * 30 + 20 *
                    // 0.5 + 30 * (0.5 / 60) = 90 + 10 + 0.25 = 100.25 degrees.
                    double hourAngle = (now.Hour % 12) * 30.0 + minute * 0.5 + second * (0.5 / 60.0);

                    LCDThemeItem lcdThemeItem = new LCDThemeItem()
                    {
                        Second = secondAngle,
                        Minute = minuteAngle,
                        Hour = hourAngle
                    };
                    contentControl.DataContext = lcdThemeItem;

                    Size size = new Size(480, 480);
                    contentControl.Measure(size);
                    contentControl.Arrange(new Rect(size));
                    contentControl.UpdateLayout();

                    RenderTargetBitmap rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(contentControl);

                    return BitmapFrame.Create(rtb);
                }
                else if (clockTheme == LCDClockTheme.ClockD.ToString())
                {
                    Style contentStyle = Application.Current.Resources["ClockDThemeStyle"] as Style;
                    ContentControl contentControl = new ContentControl()
                    {
                        Width = 480,
                        Height = 480,
                        Style = contentStyle
                    };

                    // Same hand-angle calculation as ClockC; keep the three copies in step when
                    // changing one.
                    DateTime now = DateTime.Now;
                    int second = now.Second;
                    double secondAngle = second * 6.0;
                    int minute = now.Minute;
                    double minuteAngle = (minute * 60 + second) * 0.1;
                    double hourAngle = (now.Hour % 12) * 30.0 + minute * 0.5 + second * (0.5 / 60.0);

                    LCDThemeItem lcdThemeItem = new LCDThemeItem()
                    {
                        Second = secondAngle,
                        Minute = minuteAngle,
                        Hour = hourAngle
                    };                    
                    contentControl.DataContext = lcdThemeItem;

                    Size size = new Size(480, 480);
                    contentControl.Measure(size);
                    contentControl.Arrange(new Rect(size));
                    contentControl.UpdateLayout();

                    RenderTargetBitmap rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(contentControl);

                    return BitmapFrame.Create(rtb);
                }
                else if (clockTheme == LCDClockTheme.ClockE.ToString())
                {
                    Style contentStyle = Application.Current.Resources["ClockEThemeStyle"] as Style;
                    ContentControl contentControl = new ContentControl()
                    {
                        Width = 480,
                        Height = 480,
                        Style = contentStyle
                    };

                    // Same hand angles again, bound to the ClockE style.
                    DateTime now = DateTime.Now;
                    int second = now.Second;
                    double secondAngle = second * 6.0;
                    int minute = now.Minute;
                    double minuteAngle = (minute * 60 + second) * 0.1;
                    double hourAngle = (now.Hour % 12) * 30.0 + minute * 0.5 + second * (0.5 / 60.0);

                    LCDThemeItem lcdThemeItem = new LCDThemeItem()
                    {
                        Second = secondAngle,
                        Minute = minuteAngle,
                        Hour = hourAngle
                    };
                    contentControl.DataContext = lcdThemeItem;

                    Size size = new Size(480, 480);
                    contentControl.Measure(size);
                    contentControl.Arrange(new Rect(size));
                    contentControl.UpdateLayout();

                    RenderTargetBitmap rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render(contentControl);

                    return BitmapFrame.Create(rtb);
                }

                return null;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDEffectUtility GetClockThemeSource ex: " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Builds the effect-mode menu. The normal order is Image, System, GIF, Video, Clock; with
        /// isPowerOn only Image and GIF are offered, the two modes that
        /// CreateLCDPowerOnEffectByGUID fills. MenuData holds the enum name that the rest of this
        /// class compares against.
        /// </summary>
        public static ObservableCollection<IMenuItem> GetLCDEffectModeCollection(bool isPowerOn = false)
        {
            ObservableCollection <IMenuItem> LCDEffectModeCollection = new ObservableCollection<IMenuItem>();
            LCDEffectModeCollection.Add(new MenuItem() { MenuName = Resources.Text_Image_Mode, MenuData = LCDEffectMode.Image.ToString() });
            if (!isPowerOn)
            {
                LCDEffectModeCollection.Add(new MenuItem() { MenuName = Resources.Text_System_Mode, MenuData = LCDEffectMode.System.ToString() });
            }
            LCDEffectModeCollection.Add(new MenuItem() { MenuName = Resources.Text_GIF_Mode, MenuData = LCDEffectMode.GIF.ToString() });
            if (!isPowerOn)
            {
                LCDEffectModeCollection.Add(new MenuItem() { MenuName = Resources.Text_Video_Mode, MenuData = LCDEffectMode.Video.ToString() });
                LCDEffectModeCollection.Add(new MenuItem() { MenuName = Resources.Text_Clock_Mode, MenuData = LCDEffectMode.Clock.ToString() });
            }
            return LCDEffectModeCollection;
        }

        /// <summary>
        /// Loads the fan list from performance storage, writes it to fantype.json in the share
        /// folder, and only then replaces DTFanCollection, so a failed write leaves the old
        /// collection in place. Errors are logged, not thrown, and the discarded out value is not
        /// used.
        /// </summary>
        public static void GetFanTypeList()
        {
            OMENEventSource.Log.Info($"LCDEffectUtility GetFanTypeList");
            try
            {
                var dTcustomFan = PerformanceControlHelper.RestoreStorageSettingsDTcustomFan(_performanceStorage, out bool _);
                File.WriteAllText(Path.Combine(LCDDisplayUtility.GetShareFolder(), "fantype.json"), JsonConvert.SerializeObject(dTcustomFan.FanList, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto, Formatting = Formatting.Indented }));
                DTFanCollection = new ObservableCollection<FanSettingsDT>(dTcustomFan.FanList);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDEffectUtility GetFanTypeList ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Replaces the watcher held by the caller's variable, disposing any existing one first.
        /// The new watcher reports only last-write changes to files matching filter under path. It
        /// starts with events off; call UpdateWatcherEnableRaisingEvents with true to begin
        /// receiving Changed events.
        /// </summary>
        public static void CreateFileWatcher(ref FileSystemWatcher watcher, string path, string filter, FileSystemEventHandler fileSystemEventHandler)
        {            
            if (watcher != null)
            {
                watcher.Dispose();
            }
            watcher = new FileSystemWatcher();
            watcher.Path = path;
            watcher.NotifyFilter = NotifyFilters.LastWrite;
            watcher.Filter = filter;
            watcher.Changed += fileSystemEventHandler;
        }

        /// <summary>
        /// Starts or stops event delivery on the given watcher; a null watcher throws.
        /// </summary>
        public static void UpdateWatcherEnableRaisingEvents(ref FileSystemWatcher watcher, bool start)
        {
            watcher.EnableRaisingEvents = start;
        }

        /// <summary>
        /// Determines if the LCD Display SDK supports the OMEN PC.
        /// </summary>
        /// <param name="sdkPath">(Optional) LCD Display SDK path.</param>
        /// <returns>
        /// <para><c>true</c>: Support LCD Display SDK</para>
        /// <para><c>false</c>: Otherwise</para>
        /// </returns>
        public static bool IsLCDDisplaySDKSupportVersion(string sdkPath = null)
        {
            // Starts as false, so a missing file or any failure below reports no support.
            var isSupportVersion = false;
            var omenLCDDisplaySDKVerPath = sdkPath ?? _omenDefaultLCDDisplaySDKVerPath;
            if (File.Exists(omenLCDDisplaySDKVerPath))
            {
                try
                {
                    using (var jsonStream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(LCD_DISPLAY_SDK_SUPPORT_VER_JSON))
                    {
                        // The embedded resource holds one JSON string with the minimum version,
                        // which is deserialized to plain text.
                        var supportVer = JsonConvert.DeserializeObject<string>(new StreamReader(jsonStream).ReadToEnd());
                        var currentVer = System.Diagnostics.FileVersionInfo.GetVersionInfo(omenLCDDisplaySDKVerPath)?.FileVersion;
                        OMENEventSource.Log.Info($"IsLCDDisplaySDKSupportVersion() LCD Display SDK current version: {currentVer}, support verion: {supportVer}");
                        // Version compares part by part as numbers, so 1.2.10 is newer than 1.2.9;
                        // a null or malformed FileVersion throws and leaves the result false.
                        var cVer = new Version(currentVer);
                        var sVer = new Version(supportVer);
                        isSupportVersion = cVer.CompareTo(sVer) >= 0;
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"IsLCDDisplaySDKSupportVersion() exception: {ex}");
                }
            }
            else
            {
                OMENEventSource.Log.Info($"IsLCDDisplaySDKSupportVersion() Can't detect LCD Display SDK verison file");
            }

            // Whatever the version check gives, support also needs at least one of the two helper
            // folders under CommonApplicationData; when neither exists the result is false.
            var hbinPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"IXVEVO\LCDDisplayHelper\bin");
            string sdkPath_V3 = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"IXVEVO\LCDDisplayHelper\CM_SDK");
            if (!Directory.Exists(hbinPath) && !Directory.Exists(sdkPath_V3))
            {
                isSupportVersion = false;
            }
            return isSupportVersion;
        }

        /// <summary>
        /// Runs on a thread-pool task, so the caller does not wait for the pipe setup. The pipe
        /// server is created only once, but every call registers GPU, CPU and fan monitoring again
        /// under the same pipe name. The readings then arrive through
        /// ReceiveMsg_PerformanceMonitor.
        /// </summary>
        public static void InitialPerformanceMonitorPipe()
        {
            OMENEventSource.Log.Info($"LCDEffectUtility InitialPipe");
            Task.Factory.StartNew(() =>
            {
                if (_pipeServer_PerformanceMonitor == null)
                {
                    // PipeServerV3 hands every incoming message to ReceiveMsg_PerformanceMonitor.
                    _pipeServer_PerformanceMonitor = new PipeServerV3("IXVEVO.Omen.LCDEffectUtility.PerformanceMonitor", ReceiveMsg_PerformanceMonitor);
                    _pipeServer_PerformanceMonitor.StartServer();
                    OMENEventSource.Log.Info($"LCDEffectUtility InitialPipe start with string IXVEVO.Omen.LCDEffectUtility.PerformanceMonitor" + System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString());
                }

                // Registration uses the same pipe name as the server above, and
                // ClosePerformanceMonitorPipe must pass that same name to undo it.
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.LCDEffectUtility.PerformanceMonitor", PerformanceMonitorRegisterType.GPU_SIMPLE);
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.LCDEffectUtility.PerformanceMonitor", PerformanceMonitorRegisterType.CPU_SIMPLE);
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.LCDEffectUtility.PerformanceMonitor", PerformanceMonitorRegisterType.FAN_DT);
            });
        }

        /// <summary>
        /// Unregisters the three monitor types. The pipe server field stays set, so a later
        /// InitialPerformanceMonitorPipe reuses the server and only registers again.
        /// </summary>
        public static void ClosePerformanceMonitorPipe()
        {
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, "IXVEVO.Omen.LCDEffectUtility.PerformanceMonitor", PerformanceMonitorRegisterType.GPU_SIMPLE);
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, "IXVEVO.Omen.LCDEffectUtility.PerformanceMonitor", PerformanceMonitorRegisterType.CPU_SIMPLE);
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, "IXVEVO.Omen.LCDEffectUtility.PerformanceMonitor", PerformanceMonitorRegisterType.FAN_DT);
        }

        /// <summary>
        /// Pipe callback. FuncType selects which reading has arrived, and SendParameter carries its
        /// JSON. The JSON is deserialized and copied into the matching static field inside
        /// Dispatcher.Invoke, so updates run on the UI thread and the pipe thread waits until each
        /// one finishes. Other FuncType values are ignored.
        /// </summary>
        public static void ReceiveMsg_PerformanceMonitor(object obj)
        {
            // This is a direct cast, so a message of any other type throws InvalidCastException
            // here.
            PerseusRevMsg message = (PerseusRevMsg)obj;

            if (message.FuncType == (int)PerformanceMonitorRegisterType.GPU_SIMPLE)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple value = Newtonsoft.Json.JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, value);
                });
            }
            else if (message.FuncType == (int)PerformanceMonitorRegisterType.CPU_SIMPLE)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple value = Newtonsoft.Json.JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, value);
                });
            }
            else if (message.FuncType == (int)PerformanceMonitorRegisterType.FAN_DT)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Fan value = Newtonsoft.Json.JsonConvert.DeserializeObject<PerformanceMonitorData_Fan>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Fan(ref _fan_Perf_Data, value);
                });
            }
        }
    }
}
