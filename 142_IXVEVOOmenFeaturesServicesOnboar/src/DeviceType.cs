/*
 * Reports the device category by reading the static DeviceModel flags anew on each property
 * access.
 */
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.Features.Services.Onboarding.Welcome.Module
{
    public sealed class DeviceType : IDeviceType
    {
        public bool IsOmen => DeviceModel.IsOmen;
        public bool IsPavilionGaming => DeviceModel.IsPavilionGaming;
    }
}
