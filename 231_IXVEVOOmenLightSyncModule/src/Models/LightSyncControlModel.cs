/*
 * Persists light sync groups in a profile storage named LightSync and rebuilds per-group device
 * lists from it. Under the Group key, each device or accessory is stored as a value named by its
 * enum name that holds its group index, while NumOfGroup records the group count. The constructor
 * restores one empty list per stored group. CreateGroup and RemoveGroup keep the in-memory list,
 * the stored count and the stored indices in step. GetDeviceListOfAddDevice separately lists
 * hardware that is not yet in light sync mode.
 */
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.Model.Device.Models.LightSync;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.LightSyncModule.Const;
using System;
using System.Collections.Generic;
using Prism.Mvvm;

namespace IXVEVO.Omen.LightSyncModule.Models
{
    public class LightSyncControlModel : ILightSyncControlModel
    {
        private IStorage _storage = ProfileService.ProfileFactory.CreateProfileStorage("LightSync", null);
        /// <summary>
        /// One inner list per group index. GetDeviceListOfGroup refills these lists and hands them
        /// to callers as they are.
        /// </summary>
        private List<List<Object>> _groupList = new List<List<object>>();
        private List<Object> _addDeviceList = new List<Object>();

        public LightSyncControlModel()
        {
            GetGroups();
        }


        private void GetGroups()
        {
            // A missing count reads as null, which gives zero groups.
            int amount = (int?)_storage.GetValue(StorageKey.NumOfGroup) ?? 0;
            for (int i = 0; i < amount; i++)
                _groupList.Add(new List<Object>());
        }

        public void AddToGroup(AccessoryType accessory, int groupId)
        {
            // The enum name is the value name, so adding the same accessory again replaces its
            // earlier group index.
            _storage.SetValue("Group", accessory.ToString(), groupId);
        }

        public void AddToGroup(DeviceType device, int groupId)
        {
            _storage.SetValue("Group", device.ToString(), groupId);
        }

        public int CreateGroup()
        {
            _groupList.Add(new List<Object>());
            _storage.SetValue(StorageKey.NumOfGroup, _groupList.Count);
            // Index of the new group; for example, 2 when two groups already existed.
            return _groupList.Count - 1;
        }

        public void RemoveGroup(int groupId)
        {
            if (groupId >= _groupList.Count)
                return;

            string[] valueNames = _storage.GetValueNames("Group");
            foreach (string key in valueNames)
            {
                int id = (int)_storage.GetValue("Group", key);
                // Indices above the removed one shift down by one to match RemoveAt below. For
                // example, removing group 1 of three turns a stored 2 into 1.
                if (groupId == id)
                    _storage.DeleteValue("Group", key);
                else if (groupId < id)
                    _storage.SetValue("Group", key, id - 1);
            }
            _groupList.RemoveAt(groupId);
            _storage.SetValue(StorageKey.NumOfGroup, _groupList.Count);
        }

        public List<List<Object>> GetDeviceListOfGroup()
        {
            foreach (var group in _groupList)
            {
                // The inner lists are reused and cleared, so lists returned by an earlier call are
                // emptied too.
                group.Clear();
            }

            string[] valueNames = _storage.GetValueNames("Group");
            foreach (string name in valueNames)
            {
                AccessoryType acc;
                DeviceType dev;
                Object obj;
                if (Enum.TryParse(name, out acc))
                {
                    // Stored accessories that are not currently attached are left out of the
                    // result but kept in storage.
                    if (!DeviceModel.Instance.IsAccessoryAttached(acc))
                        continue;
                    obj = acc;
                }
                else
                {
                    // Any name that is not an AccessoryType name is read as a DeviceType.
                    Enum.TryParse(name, out dev);
                    obj = dev;
                }

                var groupId = (int)_storage.GetValue("Group", name);

                // Grows the in-memory list when a stored index exceeds it; for example, index 3
                // with two groups adds two lists. The stored count is not updated here.
                while (_groupList.Count < groupId + 1)
                {
                    _groupList.Add(new List<object>());
                }

                _groupList[groupId].Add(obj);
            }

            return _groupList;
        }

        public List<Object> GetDeviceListOfAddDevice()
        {
            _addDeviceList.Clear();

            // The host system is offered only when it supports light sync and is not already in
            // light sync mode.
            if (LightSyncHelper.IsSystemSupportLightSync && !LightSyncHelper.IsLightSyncMode(DeviceModel.Instance.GetDevice()))
                _addDeviceList.Add(DeviceModel.Instance.GetDevice());

            foreach (var accessoryType in LightSyncHelper.LightSyncAttachedDevices)
            {
                if (!LightSyncHelper.IsLightSyncMode(accessoryType))
                    _addDeviceList.Add(accessoryType);
            }

            return _addDeviceList;
        }
    }
}
