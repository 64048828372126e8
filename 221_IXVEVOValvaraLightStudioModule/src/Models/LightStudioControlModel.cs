/*
 * Builds the list of devices not yet in light sync mode: first the system device, when the system
 * supports light sync, then each attached accessory type. One list field is cleared and refilled
 * on each call and then returned, so a list from an earlier call changes when the method runs
 * again.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.LightSync;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.LightStudioModule.Models
{
    public class LightStudioControlModel : ILightStudioControlModel
    {
        #region Private Properties
        IStorage _storage = ProfileService.ProfileFactory.CreateProfileStorage("LightSync");
        List<object> _addDeviceList = new List<object>();
        #endregion

        public LightStudioControlModel()
        {
        }

        #region Public Function
        public List<object> GetDeviceListOfAddDevice()
        {
            _addDeviceList.Clear();
            if(LightSyncHelper.IsSystemSupportLightSync
                && !LightSyncHelper.IsLightSyncMode(DeviceModel.Instance.GetDevice()))
            {
                _addDeviceList.Add(DeviceModel.Instance.GetDevice());
            }
            // Accessories go in as AccessoryType values while the system device goes in as a
            // device object, so callers get a mixed list and must check each element's type.
            foreach (AccessoryType deviceType in LightSyncHelper.LightSyncAttachedDevices)
            {
                if (!LightSyncHelper.IsLightSyncMode(deviceType))
                {
                    _addDeviceList.Add(deviceType);
                }
            }
            return _addDeviceList;
        }
        #endregion
    }
}
