using IXVEVO.Omen.AccessoryMouseSettingModuleV2.Converter;
using IXVEVO.Omen.AccessoryMouseSettingModuleV2.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using Xunit;

namespace IXVEVO.Tests.AccessoryMouseSettingV2
{
    public class MouseSettingV2ConverterTests
    {
        [Fact]
        public void ChosenPollingRateAndLiftOffMapToTheDeviceLevelsAndBack()
        {
            var toDevice = PollingRateConverter.ReportRateDictionary_ui2sdk;
            Assert.Equal(4, toDevice.Count);
            Assert.Equal(ReportRateLv.HZ_125, toDevice[PollingRate.Rate_125]);
            Assert.Equal(ReportRateLv.HZ_250, toDevice[PollingRate.Rate_250]);
            Assert.Equal(ReportRateLv.HZ_500, toDevice[PollingRate.Rate_500]);
            Assert.Equal(ReportRateLv.HZ_1000, toDevice[PollingRate.Rate_1000]);
            // The device enum has an alias of HZ_125; it must not shift the reverse map.
            Assert.Equal(PollingRate.Rate_125, PollingRateConverter.ReportRateDictionary_sdk2ui[ReportRateLv.LV_Report_Rate_125]);
            Assert.Equal(PollingRate.Rate_1000, PollingRateConverter.ReportRateDictionary_sdk2ui[ReportRateLv.HZ_1000]);

            Assert.Equal(LiftCutOffLv.MM_2, LiftDistanceConverter.LiftDistanceDictionary_ui2sdk[LiftoffDistance.Low]);
            Assert.Equal(LiftCutOffLv.MM_3, LiftDistanceConverter.LiftDistanceDictionary_ui2sdk[LiftoffDistance.High]);
            Assert.Equal(LiftoffDistance.High, LiftDistanceConverter.LiftDistanceDictionary_sdk2ui[LiftCutOffLv.MM_3]);
            Assert.False(LiftDistanceConverter.LiftDistanceDictionary_sdk2ui.ContainsKey(LiftCutOffLv.OFF));
        }
    }
}
