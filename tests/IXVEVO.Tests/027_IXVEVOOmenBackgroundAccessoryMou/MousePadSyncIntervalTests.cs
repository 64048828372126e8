using IXVEVO.Omen.Background.AccessoryMousePadLightingBg;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Xunit;

namespace IXVEVO.Tests.AccessoryMousePadLightingBg
{
    // 027: the mouse animation's saved setting becomes the period at which mouse and pad effects are restarted together.
    public class MousePadSyncIntervalTests
    {
        private static int Interval(byte effect, byte showMode, byte colorNumber, byte speed) =>
            SyncHelper.GetAnimationLightingInterval(new LightingSetting { Effect = effect, ShowMode = showMode, ColorNumber = colorNumber, LedSpeed = speed });

        [Fact]
        public void EffectPicksTheStepAndShowModePicksTheColourCount()
        {
            var medium = KeyboardLightingConsts.LedRunSpeed.Medium;

            Assert.Equal(LightingFormula.GetBreathingColorInterval(medium) * 2, Interval(2, 0, 1, (byte)medium));
            Assert.Equal(LightingFormula.GetBlinkingColorInterval(medium) * 3, Interval(3, 2, 0, (byte)medium));
            Assert.Equal(LightingFormula.GetColorCycleColorInterval(false, medium) * 4, Interval(4, 0, 3, (byte)medium));
            // ShowMode 5 is wave: galaxy colour-cycle step, twelve steps whatever ColorNumber says.
            Assert.Equal(LightingFormula.GetColorCycleColorInterval(true, medium) * 12, Interval(4, 5, 1, (byte)medium));
            // Static (and any other effect) starts no sync loop.
            Assert.Equal(0, Interval(1, 0, 1, (byte)medium));
        }
    }
}
