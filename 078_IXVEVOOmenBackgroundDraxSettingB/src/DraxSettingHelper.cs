/*
 * Runs two startup tasks driven by the current user's registry. On first launch, when the
 * DraxSetting subkey is absent, it copies a bundled default image into the wallpaper folder. It
 * then applies that image to the display whose device path contains ANX7530. Separately, if
 * AutoLaunchEnable is true and the OMEN UI isn't running, a background task waits for an Hpseu
 * connection and then has explorer open the command-center URI.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.HpseuSetting;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.DraxSettingModule.Models;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using WindowsDisplayAPI.DisplayConfig;

namespace IXVEVO.Omen.Background.DraxSettingBg
{
    public class DraxSettingHelper
    {
        public static void AutoLaunchOMCC()
        {
            // CreateSubKey opens the key or creates it if missing, so this call also creates
            // DraxSetting on a first run.
            using var drax = Registry.CurrentUser.CreateSubKey(DraxBgSettingConst.KeyOmenAlly + @"\" + DraxBgSettingConst.KeyDraxSetting);
            // The flag is stored as a string; a missing value defaults to "False", and bool.Parse
            // throws on text other than True or False.
            var launchOMCC = (string)drax.GetValue(DraxBgSettingConst.AutoLaunchEnable, bool.FalseString);
            drax.Close();
            if (bool.Parse(launchOMCC) && !OmenSessionHelper.IsOmenUiRunning)
            {
                Task.Run(() =>
                {
                    // Runs off the calling thread, so the wait for the connection (argument 30000)
                    // doesn't block startup; nothing launches if the check fails.
                    if (HpseuSettingHelper.IsConnectedToHpseu(10000*3))
                    {
                        var cmd = new Process {
                            StartInfo = { FileName = @"C:\Windows\explorer.exe",
                                         WindowStyle = ProcessWindowStyle.Hidden,
                                         Arguments = "omencommandcenter:LaunchOnDrax2ndDisplay",
                                         UseShellExecute = false,
                                         RedirectStandardOutput = true,
                                         RedirectStandardError = true,
                                         CreateNoWindow = true }};
                        cmd.Start();
                    }
                });
            }
        }

        public static void SetDefaultWallpaper()
        {
            OMENEventSource.Log.Info("SetDefaultWallpaper() - Enter");
            using var drax = Registry.CurrentUser.CreateSubKey(DraxBgSettingConst.KeyOmenAlly);
            // First launch means DraxSetting doesn't exist yet under OMEN Ally; once
            // AutoLaunchOMCC creates it, later runs skip the default wallpaper.
            var isFirstLaunch = !drax.GetSubKeyNames().Contains(DraxBgSettingConst.KeyDraxSetting);
            drax.Close();

            if (isFirstLaunch)
            {
                OMENEventSource.Log.Info("SetDefaultWallpaper() - isFirstLaunch");
                var desImagePath = DraxSettingConsts.WallpaperFolderFullPath + "\\Wallpaper0.png";
                var wallpaper = IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.IsNvStudio
                    ? "pack://application:,,,/IXVEVO.Omen.DraxSettingModule;component/Assets/DefaultImage_NV.png"
                    : "pack://application:,,,/IXVEVO.Omen.DraxSettingModule;component/Assets/DefaultImagePath_0.png";
                DraxWallpaperHelper.CheckWallpaperFolder();
                DraxWallpaperHelper.SaveResourceImageToLocalFile(wallpaper, desImagePath);


                DraxWallpaperHelper.SetWallpaperByDevicePath(GetDisplayDevicePath(), desImagePath);
            }
        }

        private static string GetDisplayDevicePath()
        {
            var allDevices = PathDisplayTarget.GetDisplayTargets();
            // With no match this returns an empty string, which is still passed on to
            // SetWallpaperByDevicePath.
            var targetDevice = allDevices.FirstOrDefault(i => i.DevicePath.Contains("ANX7530"));
            if (targetDevice == null)
            {
                return string.Empty;
            }

            return targetDevice.DevicePath;
        }
    }
}
