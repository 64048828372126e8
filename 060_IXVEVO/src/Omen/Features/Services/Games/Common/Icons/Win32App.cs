/*
 * Caches a Win32 app's icon as a PNG named after the app's ID in the local icon folder. SaveIcon
 * first checks whether that file is missing or older than the app's LastModifiedDate. Only then
 * does it extract the icon from FullIconPath, save it as a bitmap, and release the icon handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Common.Icons
{
    public class Win32App
    {
        private static readonly IOCCCommonStore _store = new OCCCommonStore();
        /// <summary>
        /// Extensions, compared in lower case, for which the icon is read straight from the file;
        /// any other path is treated as a shortcut.
        /// </summary>
        private static HashSet<string> IconExtensions { get; } = new HashSet<string> { ".ico", ".png", ".bmp", ".jpg", ".jpeg", ".exe", ".dll" };
        private readonly App _app;

        public Win32App(App app)
        {
            _app = app;
        }

        public void SaveIcon()
        {
            if (NeedToUpdateIcon())
            {
                this.LogInfo($"Need to update icon.");
                GetAppIcon();
            }
        }

        private bool NeedToUpdateIcon()
        {
            // This file name must match the one SaveBitmapIconToLocalIconPath writes (ID plus
            // ".png"). Otherwise every call would see a stale icon.
            var cachedPath = _store.LocalIconCachePath + "\\" + _app.ID + ".png";
            if (new FileInfo(cachedPath).Exists)
            {
                // The file's last-write time in ticks is compared with LastModifiedDate; a smaller
                // value means the cache is out of date.
                return new FileInfo(cachedPath).LastWriteTime.Ticks < _app.LastModifiedDate; 
            }

            return true;
        }

        private void GetAppIcon()
        {
            if (string.IsNullOrEmpty(_app.FullIconPath))
            {
                return;
            }

            var fileExtension = Path.GetExtension(_app.FullIconPath).ToLower();
            // For example, "C:\Games\Run.EXE" becomes ".exe", which is in the set, so GetFileIcon
            // is used; a ".lnk" path is not in the set and goes to GetLnkIcon.
            Icon fileIcon = IconExtensions.Contains(fileExtension) ? IconExtractorShell32.GetFileIcon(_app.FullIconPath) : IconExtractorShell32.GetLnkIcon(_app.FullIconPath);
            if (fileIcon != null)
            {
                SaveBitmapIconToLocalIconPath(_app.ID, fileIcon);
                // The icon is released only after it has been converted and saved.
                IconExtractorShell32.DestroyIcon(fileIcon);
            }
        }

        private static void SaveBitmapIconToLocalIconPath(string iconId, Icon icon, string extension = ".png")
        {
            var cacheDirectory = new OCCCommonStore().LocalIconCachePath;
            var iconPath = Path.Combine(cacheDirectory, iconId + extension);
            var bitmap = icon.ToBitmap();
            bitmap.Save(iconPath);
        }
    }
}
