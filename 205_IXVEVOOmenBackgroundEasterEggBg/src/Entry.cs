/*
 * Sets a desktop wallpaper shortly after the module starts, but only when the inherited
 * IsEasterEggMode flag is on. Initial starts a BackgroundWorker whose Work handler waits
 * _workerDelayStart milliseconds and then hands the first existing candidate image from
 * EasterEggWallpapers, chosen by WallpaperPath, to SetWallpaper. SetWallpaper applies the image to
 * each display target and then once through the Win32 wallpaper setting. Dispose releases the
 * worker.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.DraxSettingModule.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using WindowsDisplayAPI.DisplayConfig;

namespace IXVEVO.Omen.Background.EasterEggBg
{
    public class Entry : BaseEntry
    {        
        private static readonly uint SPI_SETDESKWALLPAPER = 0x0014; // For setting the desktop wallpaper
        private static readonly uint SPIF_UPDATEINIFILE = 0x01; // Update the user profile
        private static readonly uint SPIF_SENDWININICHANGE = 0x02; // Send Windows Message (WM_SETTINGCHANGE)
        private BackgroundWorker _worker;
        private int _workerDelayStart;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int SystemParametersInfo(uint action, uint uParam, string vParam, uint winIni);

        private string WallpaperPath 
        {
            get
            { 
                // Stays empty when no candidate exists, so SetWallpaper then fails its File.Exists
                // check, logs an error and returns false.
                string wallpaper = string.Empty;
                // Candidates are tried in list order and the first existing file wins; each
                // missing one is logged.
                foreach(var candidate in EasterEggWallpapers)
                {
                    if(File.Exists(candidate))
                    {
                        wallpaper = candidate;
                        break;
                    }
                    this.LogInfo("Easter Egg Bg : WallpaperPath not found " + candidate, nameof(WallpaperPath));
                }
                return wallpaper; 
            } 
        }

        private List<string> EasterEggWallpapers 
        {
            get
            {
                // Both paths sit under the root of the system drive: with a system directory of
                // C:\Windows\system32 the root is C:\, giving C:\System.sav\OMEN\Settings\IMG
                // first.
                return new List<string>
                { 
                    Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), "System.sav\\OMEN\\Settings\\IMG"),
                    Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), "Recovery\\OEM\\OMEN\\Settings\\IMG")
                };
            }
        }

        public override bool Initial()
        {
            _worker = new BackgroundWorker();
            _worker.DoWork += Work;
            _worker.RunWorkerAsync();
            
            return true;
        }

        /// <summary>
        /// The handler is async void, so DoWork returns at the first await and the wallpaper step
        /// runs later as a continuation after the delay.
        /// </summary>
        private async void Work(object sender, DoWorkEventArgs e)
        {
            this.LogInfo("Easter Egg Bg : Work start, delay for " + _workerDelayStart + " ms", nameof(Work));
            await Task.Delay(_workerDelayStart);

            if (IsEasterEggMode)
            {
                SetWallpaper(WallpaperPath);
            }
        }

        public override bool Dispose()
        {
            bool result = true;
            try
            {
                _worker?.Dispose();
                _worker = null;
            }
            catch (Exception ex)
            {
                result = false;
                this.LogError("Easter Egg Bg : Dispose Exception :" + ex.ToString(), nameof(Dispose));
            }
            return result;
        }

        public bool SetWallpaper(string path)
        {
            // Guards both per-display and system-wide calls, so neither runs with a missing file.
            if (!File.Exists(path))
            {
                this.LogError("Easter Egg Bg : SetWallpaper File not Exists with path : " + path, nameof(SetWallpaper));
                return false;
            }

            try
            {
                var paths = PathDisplayTarget.GetDisplayTargets();
                // Each display target gets the image by its device path before the system-wide
                // call.
                foreach (var item in paths)
                {
                    DraxWallpaperHelper.SetWallpaperByDevicePath(item.DevicePath, path);
                }
                // The two flags OR to 0x03, so the setting is saved to the user profile and
                // broadcast.
                SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, path, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
                
            }
            catch (Exception ex)
            {
                // Any exception from display enumeration or either wallpaper call ends up here and
                // yields false.
                this.LogError("Easter Egg Bg : SetWallpaper Exception :" + ex.ToString(), nameof(SetWallpaper));

                return false;
            }
            this.LogInfo("Easter Egg Bg : SetWallpaper with path : " + path, nameof(SetWallpaper));
            return true;
        }
    }
}
