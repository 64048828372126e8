using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using IXVEVO.Omen.AccessoryMouseSettingModule.Enums;
using IXVEVO.Omen.AccessoryMouseSettingModule.Models;
using Xunit;

namespace IXVEVO.Tests.AccessoryMouseSetting
{
    // The mouse setting page reads the levels the mouse reports (DeviceInfo) as the values it shows.
    public class MelrodexSettingMappingTests
    {
        [Theory]
        [InlineData(DPILv.LV_05, SensitivityDPI.DPI_2400)]
        public void ReportedDpiLevelIsShownAsItsSensitivity(DPILv reported, SensitivityDPI shown)
        {
            MelrodexInfoHelper.DeviceInfo.DPILv = reported;
            Assert.Equal(shown, MelrodexInfoHelper.SensitivitySetting);
        }

        [Fact]
        public void UnknownDpiLevelFallsBackTo1200()
        {
            MelrodexInfoHelper.DeviceInfo.DPILv = DPILv.LV_1600dpi;
            Assert.Equal(SensitivityDPI.DPI_1200, MelrodexInfoHelper.SensitivitySetting);
        }

        [Theory]
        [InlineData(ReportRateLv.HZ_500, PollingRate.Rate_500)]
        [InlineData(ReportRateLv.HZ_125, PollingRate.Rate_125)]
        public void ReportedRateIsShownAsPollingRate(ReportRateLv reported, PollingRate shown)
        {
            MelrodexInfoHelper.DeviceInfo.ReportRateLv = reported;
            Assert.Equal(shown, MelrodexInfoHelper.PollingRateSetting);
        }

        [Theory]
        [InlineData(LiftCutOffLv.MM_3, LiftoffDistance.High)]
        public void ReportedLiftCutOffIsShownAsDistance(LiftCutOffLv reported, LiftoffDistance shown)
        {
            MelrodexInfoHelper.DeviceInfo.LiftCutOffLv = reported;
            Assert.Equal(shown, MelrodexInfoHelper.LiftoffDistanceSetting);
        }
    }
}
