using System.Collections.Generic;
using IXVEVO.Omen.Background.CirrusBg;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Xunit;

namespace IXVEVO.Tests.CirrusBg
{
    // 107: the saved crosshair style switches become the monitor's style bit mask (Dot 0, Chevron 1, Cross 2, Circle 3).
    public class CirrusCrosshairStyleCodeTests : CirrusDisplayControlHelper
    {
        [Fact]
        public void EachEnabledStyleSetsItsOwnBit()
        {
            Assert.Equal(7u, GetStyleCode(new Dictionary<CrosshairStyle, bool>
            {
                { CrosshairStyle.Dot, true }, { CrosshairStyle.Chevron, true }, { CrosshairStyle.Cross, true }, { CrosshairStyle.Circle, false },
            }));
            Assert.Equal(0b1010u, GetStyleCode(new Dictionary<CrosshairStyle, bool>
            {
                { CrosshairStyle.Circle, true }, { CrosshairStyle.Dot, false }, { CrosshairStyle.Chevron, true },
            }));
            Assert.Equal(0u, GetStyleCode(new Dictionary<CrosshairStyle, bool>()));
        }
    }
}
