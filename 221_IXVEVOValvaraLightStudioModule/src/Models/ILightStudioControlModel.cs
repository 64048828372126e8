/*
 * Contract for a model that supplies, as untyped objects, the devices that can still be added to
 * light sync.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.LightStudioModule.ViewModels;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.LightStudioModule.Models
{
    public interface ILightStudioControlModel
    {
        List<object> GetDeviceListOfAddDevice();
    }
}
