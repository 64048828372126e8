using IXVEVO.Omen.AccessoryMouseLightingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using Xunit;

namespace IXVEVO.Tests.AccessoryMouseLighting
{
    public class AccessoryColorTableHelperTests
    {
        [Fact]
        public void ThemeAndDpiColoursComeFromTheEmbeddedTables()
        {
            var themes = AccessoryColorTableHelper.ThemeColorTable;
            var dpiColours = AccessoryColorTableHelper.DPIColorTable;

            Assert.Equal(new[] { "#FFFF0000", "#FFFF4500", "#FFFFA500" }, themes[KeyboardLightingConsts.KbThemes.Volcano]);
            Assert.Equal(7, themes[KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW].Count);
            Assert.Equal("#FFFF0000", dpiColours[0]);
            Assert.Equal("#FF0000FF", dpiColours[2]);
        }
    }
}
