using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.OverclockingModule.Models;
using Xunit;

namespace IXVEVO.Tests.OverclockingModule
{
    public class OverclockingLimitTests
    {
        [Fact]
        public void VoltageSlidersAreCappedWhileOtherSlidersKeepTheXtuMaximum()
        {
            var model = OverclockingSingletonModel.Instance;

            Assert.Equal(0.995, model.GetOCMaxLimit(SliderEnum.CoreVoltageOffset, DeviceType.None, 1.52));
            Assert.Equal(1.52, model.GetOCMaxLimit(SliderEnum.BIOSCoreVoltage, DeviceType.None, 1.52));
        }
    }
}
