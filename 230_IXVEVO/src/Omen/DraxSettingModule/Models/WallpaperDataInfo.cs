/*
 * Holds one wallpaper setup: a fit mode, a current path and four selection slots. The constructor
 * fills four empty slots and sets Fill, so Equals and Copy, which index slots 0 to 3 directly,
 * work on a new instance. Equals compares the fields by value, and Copy writes values into the
 * existing objects rather than replacing the list.
 */
using IXVEVO.Omen.DraxSettingModule.Enums;
using System.Collections.Generic;

namespace IXVEVO.Omen.DraxSettingModule.Models
{
    public class WallpaperDataInfo
    {
        /// <summary>
        /// Equals and Copy read exactly this many slots. A WallpaperSelection shorter than four
        /// makes them throw ArgumentOutOfRangeException, and entries past the fourth are ignored.
        /// </summary>
        private const int MaxSelectedNumber = 4;
        private DesktopWallpaperPosition _wallpaperFitSelection;
        private string _wallpaperPath;
        private List<string> _wallpaperSelection;

        public DesktopWallpaperPosition WallpaperFitSelection
        {
            get
            {
                return _wallpaperFitSelection;
            }
            set
            {
                _wallpaperFitSelection = value;
            }
        }

        public string WallpaperPath
        {
            get
            {
                return _wallpaperPath;
            }
            set
            {
                _wallpaperPath = value;
            }
        }

        public List<string> WallpaperSelection
        {
            get
            {
                return _wallpaperSelection;
            }
            set
            {
                _wallpaperSelection = value;
            }
        }

        public WallpaperDataInfo()
        {
            WallpaperSelection = new List<string> { "", "", "", "" };
            WallpaperFitSelection = DesktopWallpaperPosition.Fill;
        }

        public override bool Equals(object obj)
        {
            var data = obj as WallpaperDataInfo;
            if (data == null)
            {
                return false;
            }

            // String != compares contents ordinally, and two null paths count as equal.
            if (data.WallpaperFitSelection != this.WallpaperFitSelection
                || data.WallpaperPath != this.WallpaperPath)
            {
                return false;
            }

            for (var i = 0; i < MaxSelectedNumber; i++)
            {
                if (data.WallpaperSelection[i] != this.WallpaperSelection[i])
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Slots are overwritten in place, so anyone holding this WallpaperSelection list sees the
        /// new values; info must not be null.
        /// </summary>
        public void Copy(WallpaperDataInfo info)
        {
            WallpaperFitSelection = info.WallpaperFitSelection;
            WallpaperPath = info.WallpaperPath;
            for (var i = 0; i < MaxSelectedNumber; i++)
            {
                WallpaperSelection[i] = info.WallpaperSelection[i];
            }
        }
    }
}
