/*
 * Builds the list of lighting devices that can still be added to light sync: the main device when
 * the system supports light sync, plus each attached device, skipping any already in light sync
 * mode.
 */
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.LightSync;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Hardware.LightStudio.Module.Models
{
    public interface ILightStudioControlModel
    {
        List<object> GetDeviceListOfAddDevice();
    }

    public class LightStudioControlModel : ILightStudioControlModel
    {
        private IStorage _storage = ProfileFactory.CreateProfileStorage("LightSync");
        private List<object> _addDeviceList = new List<object>();

        public List<object> GetDeviceListOfAddDevice()
        {
            // The same list instance is returned on every call, so clearing it also empties the
            // list earlier callers still hold.
            _addDeviceList.Clear();
            if (LightSyncHelper.IsSystemSupportLightSync && !LightSyncHelper.IsLightSyncMode(DeviceModel.Instance.GetDevice()))
            {
                _addDeviceList.Add(DeviceModel.Instance.GetDevice());
            }

            // Attached devices are checked even when the system lacks light sync support.
            foreach (var attachedDevice in LightSyncHelper.LightSyncAttachedDevices)
            {
                if (!LightSyncHelper.IsLightSyncMode(attachedDevice))
                {
                    _addDeviceList.Add(attachedDevice);
                }
            }

            return _addDeviceList;
        }
    }
}
