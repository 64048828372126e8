using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums;
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models;
using Xunit;

namespace IXVEVO.Tests.AccessoryDisplayPerformance
{
    // The screen compares the user's values with the saved copy (Clone) to decide whether
    // Apply/Discard has anything to do.
    public class PerformanceDataTests
    {
        [Fact]
        public void CloneEqualsOriginalUntilAValueChanges()
        {
            var saved = new PerformanceData { FPSCounterEnable = true, FPSCounterLocation = (FPSCounterLocation)1, ResponseTime = (ResponseTime)1 };
            var edited = (PerformanceData)saved.Clone();

            Assert.NotSame(saved, edited);
            Assert.True(saved.Equals(edited));

            edited.FPSCounterEnable = false;
            Assert.False(saved.Equals(edited));
        }
    }
}
