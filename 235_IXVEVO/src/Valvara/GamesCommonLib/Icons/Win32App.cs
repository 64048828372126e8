/*
 * Saves a desktop app's icon as <ID>.png in the local icon cache when the cache lacks it or the
 * cached file is older than the app's LastModifiedDate. NeedToUpateIconAsync makes that decision
 * and, for a stale copy, deletes the server copy first so the next upload sends the new one.
 * GetAppIcon then extracts the icon through the shell helpers and writes it as a bitmap.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.GamesCommonLib.Icons
{
    public class Win32App
    {
        private readonly GameList.App _app;

        public Win32App(GameList.App app)
        {
            _app = app;
        }

        public async Task SaveIconAsync()
        {
            if (await NeedToUpateIconAsync())
            {
                GetAppIcon();
            }
        }

        private async Task<bool> NeedToUpateIconAsync()
        {
            var dataStore = new OCCCommonStore();
            // This must name the same file that SaveBitmapIconToLocalIconPath writes; otherwise
            // the cached copy would never be found and the icon would be re-extracted on every
            // run.
            var fullIconPath = dataStore.LocalIconCachePath + "\\" + _app.ID + ".png";

            if (File.Exists(fullIconPath))
            {
                FileInfo fi = new FileInfo(fullIconPath);
                long lastmodified = fi.LastWriteTime.Ticks;

                // LastModifiedDate is compared directly with the cached file's write time in
                // ticks; an equal or newer cached file is kept.
                if (lastmodified < _app.LastModifiedDate)
                {
                    await IconUtilities.ResetIcon(_app.ID + ".png");
                    return true;
                }
                else
                    return false;

            }

            return true;
        }

        private void GetAppIcon()
        {
            if (!String.IsNullOrEmpty(_app.FullIconPath))
            {
                string extension = Path.GetExtension(_app.FullIconPath).ToLower();

                Icon icon;
                // Image and binary files go through GetFileIcon; any other extension goes through
                // GetLnkIcon. An empty FullIconPath skips extraction entirely.
                if (new[] { ".ico", ".png", ".bmp", ".jpg", ".jpeg", ".exe", ".dll" }.Contains(extension))
                {
                    icon = IconExtractorShell32.GetFileIcon(_app.FullIconPath);
                }
                else
                {
                    icon = IconExtractorShell32.GetLnkIcon(_app.FullIconPath);
                }

                if (icon != null)
                {
                    SaveBitmapIconToLocalIconPath(_app.ID, icon, ".png");
                    // The icon is destroyed only after its bitmap has been written to disk.
                    IconExtractorShell32.DestroyIcon(icon);
                }
            }
        }
        private static void SaveBitmapIconToLocalIconPath(string iconId, Icon icon, string extension = ".png")
        {
            var dataStore = new OCCCommonStore();
            var localIconPath = Path.Combine(dataStore.LocalIconCachePath, iconId + extension);
            var bitmapIcon = icon.ToBitmap();
            // An existing file at this path is overwritten. The format comes from the bitmap, not
            // from the ".png" in the name.
            bitmapIcon.Save(localIconPath);
        }
    }


}
