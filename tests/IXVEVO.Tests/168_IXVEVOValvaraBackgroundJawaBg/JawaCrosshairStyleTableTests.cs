using System.Collections.Generic;
using System.Reflection;
using IXVEVO.Omen.Background.JawaBg;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Xunit;

namespace IXVEVO.Tests.JawaBg
{
    // 168: the monitor's current style code is read back as one flag per style, so only styles that differ are toggled.
    public class JawaCrosshairStyleTableTests
    {
        private static Dictionary<CrosshairStyle, bool> Table(object code) =>
            (Dictionary<CrosshairStyle, bool>)typeof(JawaDisplayControlHelper)
                .GetMethod("GetCrosshairStyleTable", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new[] { code });

        [Fact]
        public void BitNOfTheCodeIsTheFlagOfStyleN()
        {
            var table = Table(5u);
            Assert.Equal(5, table.Count);
            Assert.True(table[CrosshairStyle.CircleDot]);
            Assert.False(table[CrosshairStyle.Sight]);
            Assert.True(table[CrosshairStyle.Cross]);
            Assert.False(table[CrosshairStyle.StretchDot]);
            Assert.False(table[CrosshairStyle.StretchCross]);

            Assert.All(Table(0b11111u).Values, Assert.True);
            Assert.True(Table(0b10000u)[CrosshairStyle.StretchCross]);
        }
    }
}
