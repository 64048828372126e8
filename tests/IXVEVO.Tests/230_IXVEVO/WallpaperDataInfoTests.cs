using System.Collections.Generic;
using IXVEVO.Omen.DraxSettingModule.Enums;
using IXVEVO.Omen.DraxSettingModule.Models;
using Xunit;

namespace IXVEVO.Tests.DraxSetting
{
    // The wallpaper screen resets by copying the defaults into its data and enables Reset only
    // while its data differs from the defaults.
    public class WallpaperDataInfoTests
    {
        [Fact]
        public void ResetCopiesTheDefaultsAndChangesAreDetected()
        {
            var defaults = new WallpaperDataInfo
            {
                WallpaperFitSelection = DesktopWallpaperPosition.Fill,
                WallpaperPath = "w0.png",
                WallpaperSelection = new List<string> { "w0.png", "w1.png", "w2.png", "w3.png" },
            };
            var edited = new WallpaperDataInfo { WallpaperFitSelection = DesktopWallpaperPosition.Tile, WallpaperPath = "mine.png" };
            Assert.False(edited.Equals(defaults));

            edited.Copy(defaults);
            Assert.True(edited.Equals(defaults));

            // The copy has its own list, so a new pick changes only the edited data.
            edited.WallpaperSelection[3] = "mine.png";
            Assert.Equal("w3.png", defaults.WallpaperSelection[3]);
            Assert.False(edited.Equals(defaults));

            edited.Copy(defaults);
            edited.WallpaperFitSelection = DesktopWallpaperPosition.Span;
            Assert.False(edited.Equals(defaults));
            Assert.False(defaults.Equals(null));
        }
    }
}
