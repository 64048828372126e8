using System.Reflection;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.Background.OrisaLightingBg;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Enums;
using Xunit;

namespace IXVEVO.Tests.OrisaLightingBg
{
    // 203: a lighting zone becomes the hardware channel index; the liquid cooler shares the CPU fan channel.
    public class OrisaZoneIndexTests
    {
        [Fact]
        public void LiquidCoolerUsesTheCpuFanChannelOthersTheirValuePlusOne()
        {
            var control = RuntimeHelpers.GetUninitializedObject(typeof(OrisaLightingControl));
            var method = typeof(OrisaLightingControl).GetMethod("GetZoneIndexCmd", BindingFlags.NonPublic | BindingFlags.Instance);
            byte Index(LightingZone zone) => (byte)method.Invoke(control, new object[] { zone });

            Assert.Equal(1, Index(LightingZone.Logo));
            Assert.Equal(4, Index(LightingZone.CpuFan));
            Assert.Equal(Index(LightingZone.CpuFan), Index(LightingZone.LiquidCooler));
        }
    }
}
