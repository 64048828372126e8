using System.Reflection;
using IXVEVO.Omen.Background.DragonChassisLighting;
using Xunit;

namespace IXVEVO.Tests.DragonChassisLighting
{
    // 043: one saved colour loop phase (8 zones x RGB) becomes the BIOS colour command sent per frame.
    public class DragonChassisColorCommandTests
    {
        [Fact]
        public void PhaseColoursStartAtByteOneAfterCommandThree()
        {
            var method = typeof(ChassisLightingControl).GetMethod("GetColorCmd", BindingFlags.NonPublic | BindingFlags.Static);
            var phase = new byte[24];
            phase[0] = 0xFF; phase[23] = 0x7F;

            var cmd = (byte[])method.Invoke(null, new object[] { phase });

            Assert.Equal(128, cmd.Length);
            Assert.Equal(3, cmd[0]);
            Assert.Equal(0xFF, cmd[1]);
            Assert.Equal(0x7F, cmd[24]);
            Assert.Equal(0, cmd[25]);
        }
    }
}
