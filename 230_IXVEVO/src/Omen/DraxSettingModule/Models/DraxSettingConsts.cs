/*
 * Holds the fixed values the Drax settings module shares: the current-user registry path and value
 * name for the auto-launch flag, default values, button text sizes, pack URIs of the bundled
 * wallpapers, the per-user wallpaper folder with its four output file names, and the default
 * wallpaper state. The wallpaper view model compares its live state against WallpaperDataDefault
 * to decide whether reset is enabled, and copies it back on reset.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.DraxSettingModule.Enums;

namespace IXVEVO.Omen.DraxSettingModule.Models
{
    public class DraxSettingConsts
    {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER; the control model opens it with CreateSubKey, so the key
        /// is created on first access.
        /// </summary>
        public const string KeyDraxSetting = @"SOFTWARE\IXVEVO\OMEN Ally\DraxSetting";

        // For Dashboard Setting
        public const string AutoLaunchEnable = "AutoLaunchEnable";

        public const int DefaultBrightnessValue = 100;
        public const int DefaultAutoSleepValue = 15;

        // Button Text length
        public const int MiniViewTextLength = 165;
        public const int RegularViewTextLength = 114;
        public const int MiniViewTextRatio = 28;
        public const int RegularViewTextRatio = 20;

        // Mini common button image
        public const string MiniCommonButtonImage_Reset =
            @"/IXVEVO.Omen.Core.UI.Common;component/Assets/MiniCommonButtons/Reset.png";

        // Wallpaper Default
        public const string DefaultImagePath_0 =
            @"pack://application:,,,/IXVEVO.Omen.DraxSettingModule;component/Assets/DefaultImagePath_0.png";

        public const string DefaultImagePath_1 =
            @"pack://application:,,,/IXVEVO.Omen.DraxSettingModule;component/Assets/DefaultImagePath_1.png";

        public const string DefaultImagePath_2 =
            @"pack://application:,,,/IXVEVO.Omen.DraxSettingModule;component/Assets/DefaultImagePath_2.png";

        public const string DefaultImagePath_3 =
            @"pack://application:,,,/IXVEVO.Omen.DraxSettingModule;component/Assets/DefaultImagePath_3.png";

        public const string DefaultImagePath_NV =
            @"pack://application:,,,/IXVEVO.Omen.DraxSettingModule;component/Assets/DefaultImage_NV.png";

        /// <summary>
        /// Prefix shared by every bundled image URI above; the view model uses a Contains check
        /// against it to tell embedded resources from files on disk.
        /// </summary>
        public const string PackageIdentifier = @"pack://application:,,,";

        //Wallpaper folder name and path
        public const string WallpaperFolderPath = @"\AppData\Local\Packages\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\LocalCache\Roaming\IXVEVO\Wallpapers";
        /// <summary>
        /// WallpaperFolderPath begins with a backslash, so plain concatenation onto the user
        /// profile folder yields a valid path; it is computed once when the type is initialized.
        /// </summary>
        public static readonly string WallpaperFolderFullPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + WallpaperFolderPath;
        /// <summary>
        /// The output names below are const, so they already have their values when this list is
        /// built, even though they are declared after it.
        /// </summary>
        public static readonly List<string> WallpaperPathList = new List<string> { OutputImageName_0, OutputImageName_1, OutputImageName_2, OutputImageName_3 };
        public const string OutputImageName_0 = @"Wallpaper0.png";
        public const string OutputImageName_1 = @"Wallpaper1.png";
        public const string OutputImageName_2 = @"Wallpaper2.png";
        public const string OutputImageName_3 = @"Wallpaper3.png";

        public const string SEUDefaultImage = @"Wallpaper00.png";

        /// <summary>
        /// Built once at type initialization, so DeviceModel.IsNvStudio is read only then; on such
        /// devices the NV image replaces the first bundled image as both the active path and the
        /// first of the four selections, with Fill as the fit mode.
        /// </summary>
        public static readonly WallpaperDataInfo WallpaperDataDefault = new WallpaperDataInfo()
        {
            WallpaperFitSelection = DesktopWallpaperPosition.Fill,
            WallpaperPath = DeviceModel.IsNvStudio
                ? DefaultImagePath_NV
                : DefaultImagePath_0,
            WallpaperSelection = new List<string>()
            {
                DeviceModel.IsNvStudio
                    ? DefaultImagePath_NV
                    : DefaultImagePath_0,
                DefaultImagePath_1,
                DefaultImagePath_2,
                DefaultImagePath_3
            }
        };
    }
}
