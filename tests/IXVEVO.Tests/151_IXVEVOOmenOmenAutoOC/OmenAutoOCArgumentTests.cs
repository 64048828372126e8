using IXVEVO.Omen.OmenAutoOC;
using Xunit;

namespace IXVEVO.Tests.OmenAutoOC
{
    // OmenAutoOC replays its saved command line as option/value pairs: ArgumentMaps turns an
    // option into a state, ValueMaps stores the value that follows it.
    public class OmenAutoOCArgumentTests
    {
        [Theory]
        [InlineData("-cacheRatio", StateMachine.cacheRatio)]
        public void KnownOptionMapsToItsState(string option, StateMachine expected)
        {
            Assert.Equal(expected, ArgumentMaps.GetValue(option));
        }

        [Theory]
        [InlineData("-bogus")]
        public void UnknownOptionStaysAnOption(string option)
        {
            Assert.Equal(StateMachine.Options, ArgumentMaps.GetValue(option));
        }

        [Fact]
        public void RebootFlagSetsRequiredRebootAndReadsNoValue()
        {
            IntelXTUHelper.RequiredReboot = false;
            Assert.Equal(StateMachine.Options, ArgumentMaps.GetValue("-reboot"));
            Assert.True(IntelXTUHelper.RequiredReboot);
            IntelXTUHelper.RequiredReboot = false;
        }

        [Fact]
        public void RatioValuesGoIntoTheOcObject()
        {
            var oc = new OcObject();
            ValueMaps.SetValue(StateMachine.cpuRatio, "47", oc);
            ValueMaps.SetValue(StateMachine.cacheRatio, "42.5", oc);
            ValueMaps.SetValue(StateMachine.BenchmarkScore, "3100", oc);
            Assert.Equal(47m, oc.CpuAcoresRatio);
            Assert.Equal(42.5m, oc.CacheCoreRatio);
            Assert.Equal(3100m, oc.BenchmarkScore);
        }
    }
}
