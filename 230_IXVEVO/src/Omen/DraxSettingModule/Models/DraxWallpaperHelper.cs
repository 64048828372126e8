/*
 * Reads and changes the desktop wallpaper and fit mode for a chosen monitor through the shell's
 * wallpaper COM object. It also stores a list of chosen wallpaper paths in the per-user registry,
 * saves embedded images as PNG files and lets the user pick an image file. Each COM method creates
 * a fresh object, walks monitors by index to find the one whose device path matches
 * case-insensitively, acts on it and then releases the object. Wallpaper paths live under one HKCU
 * key with value names taken by index from DraxSettingConsts.WallpaperPathList, so reading and
 * saving both depend on that list's order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.DraxSettingModule.Enums;
using Microsoft.Win32;
using Trace = IXVEVO.Omen.Logger.Trace;

namespace IXVEVO.Omen.DraxSettingModule.Models
{
    public class DraxWallpaperHelper
    {
        /// <summary>
        /// Class ID of the shell's wallpaper coclass; the IID on IDesktopWallpaper lets the runtime
        /// cast the created object to that interface.
        /// </summary>
        private static readonly Guid CLSID_DesktopWallpaper = new("{C2CF3110-460E-4fc1-B9D0-8A1C0C9CC4BD}");
        private static IDesktopWallpaper GetDesktopWallpaper()
        {
            IDesktopWallpaper desktopWallpaper;
            // Each call returns a new COM instance that the caller owns and must release with
            // Marshal.ReleaseComObject; creation throws if the class is not registered.
            desktopWallpaper = (IDesktopWallpaper)Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_DesktopWallpaper));
            return desktopWallpaper;
        }

        public static void SetWallpaperByDevicePath(string displayDevicePath, string imagePath)
        {
            ((Trace)OMENEventSource.Log).Info($"SetWallpaperByDevicePath() - Enter");
            IDesktopWallpaper deskWallpaper = GetDesktopWallpaper();
            // The monitor count is read from COM again on each pass. A COMException at one index
            // is logged and the loop moves on, and break ends the search after the match is set.
            // When no monitor matches, nothing changes and no error is logged.
            for (uint count = 0; count < deskWallpaper.GetMonitorDevicePathCount(); count++)
            {
                try
                {
                    string devicePath = deskWallpaper.GetMonitorDevicePathAt(count);
                    if (devicePath.Equals(displayDevicePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        deskWallpaper.SetWallpaper(devicePath, imagePath);
                        break;
                    }
                }
                catch (COMException ex)
                {
                    ((Trace)OMENEventSource.Log).Error($"SetWallpaperByDevicePath() Error: {ex.Message}");
                }
            }
            // Frees the COM object now rather than waiting for the wrapper to be finalized.
            Marshal.ReleaseComObject(deskWallpaper);
        }

        public static string GetWallpaperByDevicePath(string displayDevicePath)
        {
            IDesktopWallpaper deskWallpaper = GetDesktopWallpaper();
            // Stays empty when no monitor path matches or the matching lookup throws a
            // COMException.
            string imagePath = string.Empty;
            for (uint count = 0; count < deskWallpaper.GetMonitorDevicePathCount(); count++)
            {
                try
                {
                    string devicePath = deskWallpaper.GetMonitorDevicePathAt(count);
                    if (devicePath.Equals(displayDevicePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        imagePath = deskWallpaper.GetWallpaper(devicePath);
                        break;
                    }
                }
                catch (COMException ex)
                {
                    ((Trace)OMENEventSource.Log).Error(ex.Message);
                }
            }
            Marshal.ReleaseComObject(deskWallpaper);
            return imagePath;
        }

        public static DesktopWallpaperPosition GetWallpaperPosition()
        {
            // Fill is returned if the COM call fails.
            var position = DesktopWallpaperPosition.Fill;
            IDesktopWallpaper deskWallpaper = GetDesktopWallpaper();
            try
            {
                position = deskWallpaper.GetPosition();
            }
            catch (COMException ex)
            {
                ((Trace)OMENEventSource.Log).Error(ex.Message);
            }
            Marshal.ReleaseComObject(deskWallpaper);
            return position;
        }

        public static void SetPositionByDevicePath(string displayDevicePath, DesktopWallpaperPosition position = DesktopWallpaperPosition.Fill)
        {
            IDesktopWallpaper deskWallpaper = GetDesktopWallpaper();
            for (uint count = 0; count < deskWallpaper.GetMonitorDevicePathCount(); count++)
            {
                try
                {
                    string devicePath = deskWallpaper.GetMonitorDevicePathAt(count);
                    if (devicePath.Equals(displayDevicePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // SetPosition takes no monitor ID and sets the fit for the whole desktop,
                        // so the device path only decides whether the change is made at all.
                        deskWallpaper.SetPosition(position);
                        break;
                    }
                }
                catch (COMException ex)
                {
                    ((Trace)OMENEventSource.Log).Error(ex.Message);
                }
            }
            Marshal.ReleaseComObject(deskWallpaper);
        }

        public static void SaveResourceImageToLocalFile(string uriPath, string filePath)
        {
            ((Trace)OMENEventSource.Log).Info("SaveResourceImageToLocalFile() - Enter");
            // Errors from loading or decoding the image reach the caller, because only the file
            // write is inside the try.
            var bitMapImage = new BitmapImage();
            bitMapImage.BeginInit();
            bitMapImage.UriSource = new Uri(uriPath); // Resource Path
            bitMapImage.EndInit();

            BitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(bitMapImage));
            try
            {
                // FileMode.Create overwrites an existing file at filePath.
                var resFileStream = new FileStream(filePath, FileMode.Create);
                pngEncoder.Save(resFileStream);
                resFileStream.Close();
                resFileStream.Dispose();
            }
            catch (Exception ex)
            {
                ((Trace)OMENEventSource.Log).Error($"SaveResourceImageToLocalFile() Error: {ex.Message}");
            }
        }

        public static List<string> GetAllWallpaperPath()
        {
            var wallpaperList = new List<string>();
            // CreateSubKey opens the key or creates it if it is missing. Values that are absent
            // come back as empty strings, so the list has one entry for each name in
            // WallpaperPathList, in the same order.
            using (RegistryKey Key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\DraxSetting"))
            {
                string path = string.Empty;
                for (var i = 0; i < DraxSettingConsts.WallpaperPathList.Count; i++)
                {
                    path = (string)Key.GetValue(DraxSettingConsts.WallpaperPathList[i], string.Empty);
                    wallpaperList.Add(path);
                }

            }

            return wallpaperList;
        }

        public static bool CheckFileExist(string path)
        {
            // Pack URIs point to embedded resources, not files, so they count as present without a
            // disk check; path must not be null.
            if (path.Contains("pack://application:,,,"))
            {
                return true;
            }
            else
            {
                if (File.Exists(path))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes into pathList[position] the first default wallpaper not already in the list and
        /// returns it. For example, with defaults {A,B,C}, pathList {A,"",C,X} and position 1, B is
        /// written at index 1. If every default is already used, the list is left alone and the
        /// first default is returned.
        /// </summary>
        public static string GetBackupImage(List<string> pathList, int position)
        {
            for (int i = 0; i < DraxSettingConsts.WallpaperDataDefault.WallpaperSelection.Count; i++)
            {
                if (!pathList.Contains(DraxSettingConsts.WallpaperDataDefault.WallpaperSelection[i]))
                {
                    pathList[position] = DraxSettingConsts.WallpaperDataDefault.WallpaperSelection[i];
                    return DraxSettingConsts.WallpaperDataDefault.WallpaperSelection[i];
                }
            }

            return DraxSettingConsts.WallpaperDataDefault.WallpaperSelection[0];
        }

        public static void SaveWallpaperCollection(List<string> wallpaperCollection)
        {
            using (RegistryKey Key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\DraxSetting"))
            {
                for (var i = 0; i < wallpaperCollection.Count; i++)
                {
                    // Entry i is saved under the name at index i of WallpaperPathList, so a
                    // collection longer than that list throws ArgumentOutOfRangeException.
                    Key.SetValue(DraxSettingConsts.WallpaperPathList[i], wallpaperCollection[i], RegistryValueKind.String);
                }

                Key.Close();
            }
        }

        public static bool OpenFileDialogInPosition(out string filePath)
        {
            bool isSuccessfully = false;
            Screen workingScreen = Screen.PrimaryScreen;
            Rectangle workingArea = workingScreen.WorkingArea;
            // A zero-size borderless window is shown while the dialog is open, then closed. It is
            // placed at a sixth of the primary working-area width and a quarter of its height; for
            // a 1920x1040 area that is Left 320, Top 260.
            var window = new Window
            {
                Left = (int)(workingArea.Width / 6),
                Top = (int)(workingArea.Height / 4),
                Width = 0,
                Height = 0,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.Manual
            };
            window.Show();
            Microsoft.Win32.OpenFileDialog openFileDialog = new()
            {
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonPictures),
                Filter = "All Files|*.jpg;*.jpeg;*.bmp;*.dib;*.png;*.jfif;*.jpe;*.gif;*.tif;*.tiff;*.wdp",
                DereferenceLinks = false,
            };
            var dialogResult = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and only true counts as success. filePath is set
            // either way and stays empty when the user cancels.
            if (dialogResult == true)
            {
                isSuccessfully = true;
            }
            window.Close();
            filePath = openFileDialog.FileName;
            return isSuccessfully;
        }

        public static void CheckWallpaperFolder()
        {
            if (!Directory.Exists(DraxSettingConsts.WallpaperFolderFullPath))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(DraxSettingConsts.WallpaperFolderFullPath);
            }
        }
    }
}
