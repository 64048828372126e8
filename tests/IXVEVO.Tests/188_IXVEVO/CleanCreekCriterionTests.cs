using IXVEVO.Omen.Background.PerformanceControl.CleanCreek;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using Xunit;

namespace IXVEVO.Tests.BackgroundPerformanceControl
{
    public class CleanCreekCriterionTests
    {
        [Fact]
        public void TemperatureCriteriaRejectOnlyReadingsAboveTheirThresholdWithTheirOwnError()
        {
            var cpu = new CpuTempCriterion("Test", 80);
            var gpu = new GpuTempCriterion("Test", 70);
            var ir = new IrTempCriterion("Test", 45);

            Assert.Equal(CleanCreekCriterion.OK, cpu.Run(80));
            Assert.Equal(CleanCreekCriterion.ErrorHighCpuTemp, cpu.Run(81));
            Assert.Equal(CleanCreekCriterion.OK, gpu.Run(70));
            Assert.Equal(CleanCreekCriterion.ErrorHighGpuTemp, gpu.Run(71));
            Assert.Equal(CleanCreekCriterion.OK, ir.Run(45));
            Assert.Equal(CleanCreekCriterion.ErrorHighIrTemp, ir.Run(46));
        }

        [Fact]
        public void ReverseFanProgressIsClampedAndEndsWhenTheDurationHasPassed()
        {
            var cleanCreek = new ManualCleanCreek();
            double progress = -1;

            cleanCreek.StartReverse(3_600_000);
            Assert.Equal(CleanCreekStatus.ReverseFanInProgress, cleanCreek.Status);
            Assert.False(cleanCreek.IsReverseDone(ref progress));
            Assert.InRange(progress, 0, 1);

            cleanCreek.StartReverse(0);
            Assert.True(cleanCreek.IsReverseDone(ref progress));
            Assert.Equal(100, progress);
        }
    }
}
