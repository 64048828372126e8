using System.Collections.Generic;
using System.Reflection;
using IXVEVO.Omen.OmenAutoOC;
using Xunit;

namespace IXVEVO.Tests.OmenAutoOC
{
    // A ratio outside the voltage table takes the offset of the nearest end of the table.
    public class AlgorithmV12VidTableTests
    {
        [Theory]
        [InlineData(56, 250)]
        [InlineData(46, 0)]
        public void RatioOutsideTableTakesNearestEndOffset(int ratio, int expected)
        {
            var algorithm = new AlgorithmV12(null, null);
            var table = (Dictionary<decimal, decimal>)typeof(AlgorithmV12)
                .GetField("rklVIDI7", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(algorithm);
            var vid = typeof(AlgorithmV12).GetMethod("GetVIDfromTable", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(algorithm, new object[] { (decimal)ratio, table });
            Assert.Equal((decimal)expected, (decimal)vid);
        }
    }
}
