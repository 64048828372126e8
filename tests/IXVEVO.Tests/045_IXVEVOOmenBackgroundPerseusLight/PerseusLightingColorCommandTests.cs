using System.Reflection;
using IXVEVO.Omen.Background.PerseusLighting;
using Xunit;

namespace IXVEVO.Tests.PerseusLighting
{
    // 045: the saved zone colours (5 zones x RGB) become the 128-byte BIOS colour command.
    public class PerseusLightingColorCommandTests
    {
        private static byte[] GetColorCmd(byte[] colors) =>
            (byte[])typeof(PerseusLightingControl)
                .GetMethod("GetColorCmd", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { colors });

        [Fact]
        public void SavedZoneColoursFollowTheCommandIdInA128ByteBuffer()
        {
            var colors = new byte[15];
            for (int i = 0; i < colors.Length; i++) colors[i] = (byte)(i + 10);

            byte[] cmd = GetColorCmd(colors);

            Assert.Equal(128, cmd.Length);
            Assert.Equal(3, cmd[0]);
            Assert.Equal(colors, cmd[1..16]);
            Assert.All(cmd[16..], b => Assert.Equal(0, b));
            Assert.Equal(new byte[128 - 1], GetColorCmd(null)[1..]);
        }
    }
}
