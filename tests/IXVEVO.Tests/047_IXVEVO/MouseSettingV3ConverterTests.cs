using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Converter;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Xunit;

namespace IXVEVO.Tests.AccessoryMouseSettingV3
{
    public class MouseSettingV3ConverterTests
    {
        [Fact]
        public void ChosenPollingRateMapsToTheDeviceReportRateAndBack()
        {
            var toDevice = PollingRateConverter.ReportRateDictionary_ui2sdk;
            Assert.Equal(ReportRateLv.HZ_125, toDevice[PollingRate.Rate_125]);
            Assert.Equal(ReportRateLv.HZ_500, toDevice[PollingRate.Rate_500]);
            Assert.Equal(ReportRateLv.HZ_1000, toDevice[PollingRate.Rate_1000]);
            foreach (var pair in toDevice)
            {
                Assert.Equal(pair.Key, PollingRateConverter.ReportRateDictionary_sdk2ui[pair.Value]);
            }
        }
    }
}
