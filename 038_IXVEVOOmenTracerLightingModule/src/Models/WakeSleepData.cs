/*
 * Holds all lighting data for one wake or sleep state, indexed first by zone and then, inside each
 * ZoneDataCollection, by lighting mode. AddDataToCollection creates a zone's collection the first
 * time data for that zone arrives. Clone builds a deep copy by cloning each zone collection.
 */
using System;
using IXVEVO.Omen.TracerLightingModule.Enums;
using System.Collections.Generic;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public class WakeSleepData : ICloneable
    {
        public WakeSleepMode WakeSleepMode;
        /// <summary>
        /// Initialised inline, so it is never null after construction, even before any data is
        /// added.
        /// </summary>
        public Dictionary<Zone, ZoneDataCollection> ZoneDataCollection = new Dictionary<Zone, ZoneDataCollection>();
        public Zone SelectZone;

        public WakeSleepData(WakeSleepMode wsMode)
        {
            this.WakeSleepMode = wsMode;
        }

        /// <summary>
        /// The inner key comes from data.LightingMode, while the zone argument, not data.ZoneInfo,
        /// picks the outer entry. A null data argument throws. Adding a mode that already exists
        /// replaces its entry instead of throwing.
        /// </summary>
        public void AddDataToCollection(Zone zone, ZoneData data)
        {
            if (!this.ZoneDataCollection.ContainsKey(zone))
            {
                this.ZoneDataCollection.Add(zone, new ZoneDataCollection(this.WakeSleepMode, zone));
                this.ZoneDataCollection[zone].DataCollection.Add(data.LightingMode, data);
            }
            else
            {
                var mode = data.LightingMode;
                // This local shadows the field of the same name, so inside this branch
                // ZoneDataCollection means the one zone's collection.
                var ZoneDataCollection = this.ZoneDataCollection[zone];
                if (ZoneDataCollection.DataCollection.ContainsKey(mode))
                {
                    // Dictionary.Add throws on a duplicate key, so an existing entry for the mode
                    // is removed first.
                    ZoneDataCollection.DataCollection.Remove(mode);
                }
                ZoneDataCollection.DataCollection.Add(mode, data);
            }
        }

        public object Clone()
        {
            var newObj = new WakeSleepData(this.WakeSleepMode);
            newObj.SelectZone = this.SelectZone;
            foreach (var item in this.ZoneDataCollection.Values)
            {
                // The copy is keyed by each collection's LightingZone. AddDataToCollection builds
                // each collection with the same zone as its key, so the keys match.
                newObj.ZoneDataCollection.Add(item.LightingZone, item.Clone() as ZoneDataCollection);
            }
            return newObj;
        }
    }
}
