/*
 * Declares group operations, where accessories and devices join a group by the integer id that
 * CreateGroup returns and RemoveGroup takes.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using System.Collections.Generic;

namespace IXVEVO.Omen.LightSyncModule.Models
{
    public interface ILightSyncControlModel
    {
        void AddToGroup(AccessoryType accessory, int groupId);
        void AddToGroup(DeviceType device, int groupId);

        int CreateGroup();

        void RemoveGroup(int groupId);

        /// <summary>
        /// The inner lists hold untyped objects, so callers must cast each item.
        /// </summary>
        List<List<object>> GetDeviceListOfGroup();

        List<object> GetDeviceListOfAddDevice();
    }
}
