/*
 * The default device-type source; it forwards to DeviceModel.DeviceType.
 */
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class OmenDeviceTypeHelperWrapper : IOmenDeviceTypeHelper
    {
        public DeviceEnums.DeviceType? DeviceType => DeviceModel.DeviceType;
    }
}
