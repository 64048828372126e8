/*
 * Keeps each mouse lighting zone's settings in three dictionaries: the data being edited, a
 * snapshot of what was last loaded or applied, and the factory defaults. InitializeMouseData fills
 * the edited and factory sets from the lighting helper and snapshots every loaded zone. The
 * comparison methods serialize zone data to JSON and compare the strings. SetEffect sends one zone
 * to the device and, once the device reports success, re-snapshots that zone so it no longer
 * counts as changed.
 */
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMouseModuleV3Helper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Models
{
    public class AccessoryMouseLightingControlModelV3 : Core.UI.Common.Models.AccessoryLighting.Mouse.IBaseAccessoryMouseLightingControlModel
    {
        public virtual string GaModuleName { get;  }
        public virtual Core.Model.Device.Models.AccessoryEnums.AccessoryType Type { get;  }
        public virtual string MouseImage { get; }
        public virtual List<MouseZone> LightingZoneSupportList { get;  }
        public virtual MouseZone DefaultSelectZone { get;  }
        public virtual Dictionary<MouseZone, MouseMode> EachZoneDefaultMode { get; }

        /// <summary>
        /// Edited data, keyed by zone; SetEffect, SaveSettingsToRegistry and the comparisons read
        /// from it, and every zone passed to them must be a key here.
        /// </summary>
        public Dictionary<MouseZone, MouseZoneData> CurrentDataCollection { get; set; } = new Dictionary<MouseZone, MouseZoneData>();
        /// <summary>
        /// Snapshot compared against CurrentDataCollection; in the shown code only CloneFromCache
        /// writes it.
        /// </summary>
        public Dictionary<MouseZone, MouseZoneData> OriginalDataCollection { get; set; } = new Dictionary<MouseZone, MouseZoneData>();
        public Dictionary<MouseZone, MouseZoneData> FactoryDataCollection { get; set; } = new Dictionary<MouseZone, MouseZoneData>();
        public virtual Style MouseWheelStyle => Application.Current.Resources["MouseZoneLightingWheelStyleV2"] as Style;
        public virtual Style MouseLogoStyle => Application.Current.Resources["MouseZoneLightingLogoStyleV2"] as Style;
        protected LightingDataHelper _dataHelper { get; set; }
        protected SettingDataHelper _settingHelper { get; set; }

        public AccessoryMouseLightingControlModelV3()
        {
            // Type is read through virtual dispatch, so a subclass override decides which device
            // type both helpers are built for.
            this._dataHelper = new LightingDataHelper(this.Type);
            this._settingHelper = new SettingDataHelper(this.Type);
        }
        public MouseZone GetUserLastApplyZone(MouseZone default_zone)
        {
            // The stored zone comes back as object; null means none was stored, and the caller's
            // default is used instead.
            object lastZone = this._dataHelper.GetUserLastApplyZone();
            if (lastZone != null)
            {
                return (MouseZone)lastZone;
            }
            return default_zone;
        }
      
        public void InitializeMouseData()
        {
            CurrentDataCollection = this._dataHelper.GetCacheData();
            FactoryDataCollection = this._dataHelper.GetFactoryDefaultData();
            foreach (var zone in CurrentDataCollection.Keys)
            {
                CloneFromCache(zone);
            }
        }
        /// <summary>
        /// True when the zone's current and snapshot data serialize to different JSON; a zone
        /// missing from either dictionary throws KeyNotFoundException.
        /// </summary>
        public bool IsDifferentWithOriginData(MouseZone zone)
        {
            string current = JsonConvert.SerializeObject(CurrentDataCollection[zone]);
            string original = JsonConvert.SerializeObject(OriginalDataCollection[zone]);
            bool result = false;
            if (current != original)
            {
                result = true;
            }
            return result;
        }
        public bool IsDifferentWithOriginData()
        {
            // Checks only supported zones and stops at the first one that differs; an empty list
            // yields false.
            foreach (var zone in LightingZoneSupportList)
            {
                string current = JsonConvert.SerializeObject(CurrentDataCollection[zone]);
                string original = JsonConvert.SerializeObject(OriginalDataCollection[zone]);
                if (!current.Equals(original))
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsDifferentWithFactoryDefault(MouseZone zone, MouseMode mode)
        {
            BaseLightingObject currentMode = CurrentDataCollection[zone].LightingPartDataSets[mode];
            BaseLightingObject originalMode = OriginalDataCollection[zone].LightingPartDataSets[mode];
            BaseLightingObject factoryMode = FactoryDataCollection[zone].LightingPartDataSets[mode];
            string current = JsonConvert.SerializeObject(currentMode);
            string original = JsonConvert.SerializeObject(originalMode);
            string factory = JsonConvert.SerializeObject(factoryMode);
            bool result = false;
            // False only when factory, snapshot and current data for this mode all serialize
            // alike. Example: current edited back to the factory color while the snapshot still
            // holds a custom color gives true, because factory differs from original.
            if (factory != original || factory != current)
            {
                result = true;
            }
            return result;
        }

        public void SaveSettingsToRegistry(MouseZone zone)
        {
            // The selected zone is recorded first, then a clone of its current data is written.
            _dataHelper.WriteLastSelectedZoneToRegistry(zone);
            MouseZoneData currentData = CurrentDataCollection[zone].Clone() as MouseZoneData;
            _dataHelper.WriteRegistry(currentData);
        }
        public bool SetEffect(MouseZone zone, bool storetoflash)
        {
            // A negative handle makes the call return false before anything is sent.
            if (this._dataHelper.Handle < 0)
            {
                return false;
            }
            var zoneData = CurrentDataCollection[zone].Clone() as MouseZoneData;
            // Task.Run plus Wait blocks the caller until both the command and the zone restart
            // finish; the result is the value RestartLightingZones returns.
            var setCmdTask = Task.Run(async () =>
            {
                await _dataHelper.SetCommand(zoneData, storetoflash);
                var lightingEnable = await _dataHelper.RestartLightingZones();
                return lightingEnable;
            });
            setCmdTask.Wait();
            bool setSuccess = setCmdTask.Result;
            if (setSuccess)
            {
                // After a successful send the snapshot matches what was sent, so
                // IsDifferentWithOriginData(zone) then returns false.
                CloneFromCache(zone);
            }
            return setSuccess;
        }
        private void CloneFromCache(MouseZone zone)
        {
            OriginalDataCollection[zone] = CurrentDataCollection[zone].Clone() as MouseZoneData;
        }

        public int GetDPILevel()
        {
            return _settingHelper.GetMouseInfoSettings()._resolutionLevel;
        }

    }   
}
