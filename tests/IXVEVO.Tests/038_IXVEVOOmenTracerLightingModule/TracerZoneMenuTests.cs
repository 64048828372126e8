using IXVEVO.Omen.TracerLightingModule.Enums;
using IXVEVO.Omen.TracerLightingModule.Models;
using Xunit;

namespace IXVEVO.Tests.TracerLighting
{
    public class TracerZoneMenuTests
    {
        [Fact]
        public void SwitchingMenusKeepsTheLastAnimatedMode()
        {
            var zone = new ZoneDataCollection(WakeSleepMode.Wake, Zone.Exterior);
            Assert.Equal(MenuMode.Static, zone.GetCurrentSelectMode());

            zone.AnimationLightingIndex = TracerLightIngMode.ColorLoop;
            zone.SetCurrentSelectMode(MenuMode.Off);
            Assert.Equal(TracerLightIngMode.OFF, zone.CurrentLightingMode);
            Assert.Equal(MenuMode.Off, zone.GetCurrentSelectMode());

            zone.SetCurrentSelectMode(MenuMode.Animation);
            Assert.Equal(TracerLightIngMode.ColorLoop, zone.CurrentLightingMode);
            Assert.Equal(MenuMode.Animation, zone.GetCurrentSelectMode());

            zone.SetCurrentSelectMode(MenuMode.None);
            Assert.Equal(TracerLightIngMode.ColorLoop, zone.CurrentLightingMode);
        }
    }
}
