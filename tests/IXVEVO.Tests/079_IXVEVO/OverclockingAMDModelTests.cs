using IXVEVO.Omen.OverclockingAMDModule.Models;
using Xunit;

namespace IXVEVO.Tests.OverclockingAMDModule
{
    public class OverclockingAMDModelTests
    {
        [Fact]
        public void VoltageIsSnappedDownOntoTheSliderStep()
        {
            var model = new OverclockingAMDModel();

            Assert.Equal(1.20625, model.SetupVoltageFormat(1.21), 10);
            Assert.Equal(1.2, model.SetupVoltageFormat(1.2), 10);
            // Floating-point noise just under a step is rounded up to it, not down a whole step.
            Assert.Equal(1.2, model.SetupVoltageFormat(1.19999999), 10);
        }
    }
}
