/*
 * Keeps three per-zone collections of mouse lighting data: a working cache, an origin snapshot of
 * the last loaded or applied state, and factory defaults. InitializeMouseData must run first: it
 * loads the cache and defaults from the shared data helper and copies each cached zone into
 * origin. Before that, the lookups by zone throw KeyNotFoundException. Change checks compare the
 * JSON-serialized forms of these collections. SetEffect sends a cloned zone to the device and,
 * only on success, refreshes that zone's origin snapshot from the cache.
 */
#region Using directives

using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
using Newtonsoft.Json;
#endregion

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Models
{
    /// <summary>
    /// Extends the base mouse lighting contract with access to the three collections, a write-only
    /// target and the level and change queries.
    /// </summary>
    public  interface IAccessoryMouseLightingControlModelV2
        : IBaseAccessoryMouseLightingControlModel
    {

        Dictionary<MouseZone, MouseZoneData> GetCacheDataCollection();
        Dictionary<MouseZone, MouseZoneData> GetOriginDataCollection();
        Dictionary<MouseZone, MouseZoneData> GetFactoryDefaultDataCollection();

        HWID TargetInfo
        { set; }

        int GetDPILevel();
        bool IsDifferentWithOriginData();
        bool IsDifferentWithFactoryDefault();
    }

    public class AccessoryMouseLightingControlModelV2 : IAccessoryMouseLightingControlModelV2
    {
        /// <summary>
        /// GetCacheDataCollection hands out this same instance, so caller edits land here directly;
        /// SetEffect and SaveSettingsToRegistry send these values.
        /// </summary>
        private Dictionary<MouseZone, MouseZoneData> CacheDataCollection = new Dictionary<MouseZone, MouseZoneData>();
        /// <summary>
        /// Baseline for IsDifferentWithOriginData; only CloneFromCache writes it.
        /// </summary>
        private Dictionary<MouseZone, MouseZoneData> OriginDataCollection = new Dictionary<MouseZone, MouseZoneData>();

        private Dictionary<MouseZone, MouseZoneData> FactoryDefaultDataCollection = new Dictionary<MouseZone, MouseZoneData>();
        /// <summary>
        /// Static, so every instance shares these helpers, and setting TargetInfo on any instance
        /// retargets them for all.
        /// </summary>
        static McCreeLightingDataHelper _dataHelper = McCreeLightingDataHelper.Instance;
        static McCreeSettingDataHelper _settingHelper = McCreeSettingDataHelper.Instance;

        public HWID TargetInfo
        {
            set
            {
                _dataHelper.Target = value;
                _settingHelper.Target = value;
            }
        }
        #region Interface Function
        public Dictionary<MouseZone, MouseZoneData> GetCacheDataCollection()
        {
            return CacheDataCollection;
        }
        /// <summary>
        /// Returns clones of just the Wheel and Logo entries, so callers cannot change the stored
        /// snapshot; either key being absent throws.
        /// </summary>
        public Dictionary<MouseZone, MouseZoneData> GetOriginDataCollection()
        {
            return new Dictionary<MouseZone, MouseZoneData>(){
                    { MouseZone.Wheel , OriginDataCollection[MouseZone.Wheel].Clone() as MouseZoneData},
                        { MouseZone.Logo , OriginDataCollection[MouseZone.Logo].Clone() as MouseZoneData},
                        };
        }

        public Dictionary<MouseZone, MouseZoneData> GetFactoryDefaultDataCollection()
        {
            return new Dictionary<MouseZone, MouseZoneData>(){
                      { MouseZone.Wheel , FactoryDefaultDataCollection[MouseZone.Wheel].Clone() as MouseZoneData},
                        { MouseZone.Logo ,FactoryDefaultDataCollection[MouseZone.Logo].Clone() as MouseZoneData },
                        };
        }

        /// <summary>
        /// Reads the zone that SaveSettingsToRegistry stores as an int and casts it back; with
        /// nothing stored, Wheel is returned.
        /// </summary>
        public MouseZone GetUserLastApplyZone(MouseZone default_zone = MouseZone.None)
        {
            var zone = _dataHelper.ReadKeyValue("UserLastSettingZone");
            if (zone != null)
                return (MouseZone)zone;
            else
                return MouseZone.Wheel;
        }

        public void InitializeMouseData()
        {
            // The cache must be loaded before the loop, because origin is rebuilt from its keys;
            // an origin entry for a zone the cache lacks is left as it was.
            CacheDataCollection = _dataHelper.GetCacheData();
            FactoryDefaultDataCollection = _dataHelper.GetFactoryDefaultData();
            foreach (var zone in CacheDataCollection.Keys)
            {
                CloneFromCache(zone);
            }
        }
        /// <summary>
        /// Any property that serializes differently counts as a change; for example, editing one
        /// cached color while origin is untouched makes the strings differ, so the result is true.
        /// </summary>
        public bool IsDifferentWithOriginData(MouseZone zone)
        {
            string newSet = JsonConvert.SerializeObject(CacheDataCollection[zone]);
            string originSet = JsonConvert.SerializeObject(OriginDataCollection[zone]);
            bool isDifference = false;
            if (newSet != originSet) {
                isDifference = true;
            }
            return isDifference;
        }
        public bool IsDifferentWithOriginData()
        {
            // Short-circuits: Wheel is not compared when Logo already differs.
            return IsDifferentWithOriginData(MouseZone.Logo) ||
                IsDifferentWithOriginData(MouseZone.Wheel);
        }
        /// <summary>
        /// True when the default for this mode differs from either the applied origin or the cached
        /// edit; for example, reverting the cache to default still gives true while origin is not
        /// default.
        /// </summary>
        public bool IsDifferentWithFactoryDefault(MouseZone zone, MouseMode mode)
        {
            BaseLightingObject modeObjData = CacheDataCollection[zone].LightingPartDataSets[mode];
            BaseLightingObject originModeObjData = OriginDataCollection[zone].LightingPartDataSets[mode];
            BaseLightingObject defaultModeObjData = FactoryDefaultDataCollection[zone].LightingPartDataSets[mode];

            string realSet = JsonConvert.SerializeObject(modeObjData);
            string originSet = JsonConvert.SerializeObject(originModeObjData);
            string defaultSet = JsonConvert.SerializeObject(defaultModeObjData);
            bool notDefaultValue = false;
            if (defaultSet != originSet || defaultSet != realSet) {
                notDefaultValue = true;
            }
            return notDefaultValue;
        }
        public bool IsDifferentWithFactoryDefault()
        {
            // Uses the selected modes from origin, not from the cache; a mode that differs from
            // the default answers true before any data is serialized.
            var zone1Mode = OriginDataCollection[MouseZone.Logo].SelectedMode;
            var zone2Mode = OriginDataCollection[MouseZone.Wheel].SelectedMode;
            var zone1ModedefaultZone1Mode = FactoryDefaultDataCollection[MouseZone.Logo].SelectedMode;
            var zone2ModedefaultZone2Mode = FactoryDefaultDataCollection[MouseZone.Wheel].SelectedMode;

            if (zone1ModedefaultZone1Mode != zone1Mode || zone2ModedefaultZone2Mode != zone2Mode)
            {
                return true;
            }
            return IsDifferentWithFactoryDefault(MouseZone.Logo, zone1Mode) ||
            IsDifferentWithFactoryDefault(MouseZone.Wheel, zone2Mode);
        }
        public void SaveSettingsToRegistry(MouseZone zone)
        {
            // The zone is stored as a DWORD first, so GetUserLastApplyZone can find it later; the
            // zone's data is then written from a clone.
            _dataHelper.SetKeyValue("UserLastSettingZone", (int)zone, Microsoft.Win32.RegistryValueKind.DWord);
            var setting = (CacheDataCollection[zone].Clone() as MouseZoneData);
            _dataHelper.WriteRegistry(setting);
        }
        public bool SetEffect(MouseZone zone, bool storetoflash = false)
        {
            // A negative handle makes the method return false without sending anything or touching
            // origin.
            if (_dataHelper.Handle < 0)
            {
                return false;
            }
            // The clone fixes what is sent, so edits to the cache during the send do not change
            // it.
            var data = CacheDataCollection[zone].Clone() as MouseZoneData;
            // The awaits run inside Task.Run, so their continuations do not need the calling
            // thread that Wait blocks; any exception comes out of Wait wrapped in an
            // AggregateException.
            var task = Task.Run(async () =>
            {
                await _dataHelper.SetCommand(data);
                // Only the result of RestartLightingZones decides what SetEffect returns.
                return await _dataHelper.RestartLightingZones();
            });
            task.Wait();
            var result = task.Result;
            if (result) {
                // After a successful send, origin matches the cache, so IsDifferentWithOriginData
                // for this zone is false until the next edit.
                CloneFromCache(zone);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Remove comes first because Add throws on an existing key; Remove on a missing key does
        /// nothing.
        /// </summary>
        private void CloneFromCache(MouseZone zone)
        {
            OriginDataCollection.Remove(zone);
            var cloneZoneData = CacheDataCollection[zone].Clone() as MouseZoneData;
            OriginDataCollection.Add(zone, cloneZoneData);
        }

        public int GetDPILevel()
        {
            return (int)_settingHelper.GetMouseInfoSettings().DPILv;
        }
    }
}
