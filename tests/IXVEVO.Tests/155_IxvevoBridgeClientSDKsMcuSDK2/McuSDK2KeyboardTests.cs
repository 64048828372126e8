using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard;
using Xunit;

namespace IXVEVO.Tests.McuSDK2
{
    public class McuSDK2KeyboardTests
    {
        [Fact]
        public void SetLightingEffect_WritesTheRequestedBrightness()
        {
            var io = new KeyboardCommandHelperV2().SetLightingEffect(new LightingSetting { LedSpeed = 2, Brightness = 80, Direction = 1 });
            var raw = io.CommandList[0].Raw;
            Assert.Equal(2, raw[8]);
            Assert.Equal(80, raw[9]);
            Assert.Equal(1, raw[10]);
        }
    }
}
