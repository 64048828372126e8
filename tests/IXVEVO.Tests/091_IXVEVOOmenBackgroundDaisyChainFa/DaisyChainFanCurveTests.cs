using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.Background.DaisyChainFanBg;
using IXVEVO.Omen.Core.Common.DaisyChain.Enums;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using Xunit;

namespace IXVEVO.Tests.DaisyChainFanBg
{
    // 091: the CPU temperature is smoothed (fast up, slow down) and the saved fan curve turns it into a fan speed.
    public class DaisyChainFanCurveTests
    {
        [Fact]
        public void SmoothedTemperatureSelectsTheStepOfTheSavedCurve()
        {
            var entry = (Entry)RuntimeHelpers.GetUninitializedObject(typeof(Entry));
            var table = new DtSwFanControlCustom
            {
                TemperatureTable = new List<int> { 40, 60, 80 },
                FanTable = new List<int> { 30, 50, 90 },
                Lamda_Increase = 0.5,
                Lamda_Decrease = 0.1,
            };

            entry.EWMA_CPU_Temp = 40;
            entry.CpuTemp = 80;
            entry.CalculateEWMA(table);
            Assert.Equal(60, entry.EWMA_CPU_Temp, 6);
            entry.CpuTemp = 50;
            entry.CalculateEWMA(table);
            Assert.Equal(59, entry.EWMA_CPU_Temp, 6);

            // 59 lies in [40, 60): the step's lower point gives the speed; no interpolation.
            Assert.Equal(30, entry.FanControlTuning(DaisyChainFanCurveType.CPU, table));
            entry.EWMA_CPU_Temp = 70;
            Assert.Equal(50, entry.FanControlTuning(DaisyChainFanCurveType.CPU, table));
            // Outside the curve the end points hold; the GPU curve reads the raw GPU temperature.
            entry.GpuTemp = 95;
            Assert.Equal(90, entry.FanControlTuning(DaisyChainFanCurveType.GPU, table));
            entry.GpuTemp = 10;
            Assert.Equal(30, entry.FanControlTuning(DaisyChainFanCurveType.GPU, table));
        }
    }
}
