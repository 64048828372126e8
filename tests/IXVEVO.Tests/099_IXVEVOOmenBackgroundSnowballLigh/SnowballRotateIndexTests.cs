using System.Reflection;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.Background.SnowballLightingBg;
using Xunit;

namespace IXVEVO.Tests.SnowballLightingBg
{
    // 099: a fan's saved rotate index is shifted round its LED ring to give the animation's anchor LED.
    public class SnowballRotateIndexTests
    {
        [Fact]
        public void ShiftWrapsOnceRoundTheRingAndASingleLedStaysAtZero()
        {
            var control = RuntimeHelpers.GetUninitializedObject(typeof(SnowballLightingControl));
            var method = typeof(SnowballLightingControl).GetMethod("ShiftRotateIndex", BindingFlags.NonPublic | BindingFlags.Instance);
            int Shift(int index, int shift, int leds) => (int)method.Invoke(control, new object[] { index, shift, leds });

            Assert.Equal(11, Shift(3, 8, 16));
            Assert.Equal(0, Shift(8, 8, 16));
            Assert.Equal(2, Shift(10, 8, 16));
            Assert.Equal(0, Shift(5, 8, 1));
        }
    }
}
