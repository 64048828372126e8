using System;
using System.Linq;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using Xunit;

namespace IXVEVO.Tests.CoreModel
{
    public class DeviceModelFeatureListTests
    {
        [Fact]
        public void DeviceListMapsDeviceTypeToFeaturesAndBackgroundFeatures()
        {
            var hppc = DeviceModel.OmenPlatformInfo.Single(p => p.Name == DeviceType.HPPC);

            var features = hppc.Feature.Select(f => (DeviceFeature)Enum.Parse(typeof(DeviceFeature), f)).ToList();
            var backgroundFeatures = hppc.BackgroundFeature.Select(f => (DeviceBackgroundFeature)Enum.Parse(typeof(DeviceBackgroundFeature), f)).ToList();

            Assert.Contains(DeviceFeature.NetworkBooster, features);
            Assert.Equal(new[] { DeviceBackgroundFeature.NetworkBooster }, backgroundFeatures);
            Assert.Contains(DeviceModel.OmenPlatformInfo, p => p.Name == DeviceType.Other);
        }
    }
}
