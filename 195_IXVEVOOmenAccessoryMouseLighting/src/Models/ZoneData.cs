/*
 * Holds one zone's data for every mode, keyed by MouseMode, plus the active mode. Clone builds a
 * new dictionary and clones each BaseLightingObject, so the cache and origin copies in the control
 * model share no mode data.
 */
#region Using Directives

using System.Collections.Generic;
using System;
using static IXVEVO.Omen.AccessoryMouseLightingModule.Models.AccessoryMouseLightingConsts;
using System.ComponentModel.Design;

#endregion Using Directives

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Models
{
    public class ZoneData : ICloneable
    {
        public Zone               LightingZone;
        /// <summary>
        /// MouseLightingHelper fills this with Static, Animation, DPI and Off entries; looking up a
        /// missing mode throws.
        /// </summary>
        public Dictionary<MouseMode, BaseLightingObject> LightingPartDataSets;
        public MouseMode          SelectedMode;

        public ZoneData(Zone zone, MouseMode mode)
        {
            LightingZone = zone;
            SelectedMode = mode;
            LightingPartDataSets = new Dictionary<MouseMode, BaseLightingObject>();
        }

        public object Clone()
        {
          ZoneData eq = new ZoneData(LightingZone, SelectedMode);
            eq.LightingPartDataSets = new Dictionary<MouseMode, BaseLightingObject>(LightingPartDataSets);
            eq.LightingPartDataSets = new Dictionary<MouseMode, BaseLightingObject>();
            foreach (MouseMode key in LightingPartDataSets.Keys)
            {
                BaseLightingObject clonedObj = LightingPartDataSets[key].Clone() as BaseLightingObject;
                eq.LightingPartDataSets.Add(key, clonedObj);
            }
            return eq;
        }
    }
}
