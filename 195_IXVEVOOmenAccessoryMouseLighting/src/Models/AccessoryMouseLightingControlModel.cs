/*
 * Keeps two copies of each zone's lighting settings: a cache that the UI edits and an origin
 * snapshot of what was last applied. InitializeMouseData loads the cache through
 * MouseLightingHelper and clones every zone into origin, so it must run before any other member
 * that indexes these dictionaries. SetEffect sends one zone's cache to the mouse. When the send
 * succeeds, it saves the zone to the registry, makes it the new origin and resends both origin
 * zones. The IsDifferentWithOriginData overloads compare cache against origin so that edits not
 * yet applied can be detected.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.AccessoryMouseLightingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using static IXVEVO.Omen.AccessoryMouseLightingModule.Models.AccessoryMouseLightingConsts;

#endregion

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Models
{
    public class AccessoryMouseLightingControlModel : IAccessoryMouseLightingControlModel
    {
        /// <summary>
        /// Keyed by zone and edited by callers through the reference that GetCacheDataCollection
        /// returns.
        /// </summary>
        private Dictionary<Zone, ZoneData> CacheDataCollection = new Dictionary<Zone, ZoneData>();
        /// <summary>
        /// Snapshot of the last applied state; its entries are clones, so edits to the cache never
        /// reach it.
        /// </summary>
        private Dictionary<Zone, ZoneData> OriginDataCollection = new Dictionary<Zone, ZoneData>();
        public AccessoryMouseLightingControlModel()
        {
        }

        #region Binding

        public void InitializeMouseData()
        {
            // Replaces the whole cache, so references taken earlier from GetCacheDataCollection no
            // longer point at the live data.
            CacheDataCollection = MouseLightingHelper.InitializeAllMouseData();

            // Cloning every zone makes origin start equal to the cache, so
            // IsDifferentWithOriginData reports false until something is edited.
            foreach(var key in CacheDataCollection.Keys)
            {
                CloneFromCache(key);
            }
        }

        public Dictionary<Zone, ZoneData> GetCacheDataCollection()
        {
            // Returns the live dictionary, not a copy: changes the caller makes here are what
            // SetEffect later sends and saves.
            return CacheDataCollection;
        }

        public Dictionary<Zone, ZoneData> GetOriginDataCollection()
        {
            // Returns fresh clones of only the Wheel and Logo entries, so callers can't alter the
            // stored origin; throws KeyNotFoundException if InitializeMouseData has not filled
            // origin yet.
            return new Dictionary<Zone, ZoneData>
            {
                {Zone.Wheel,OriginDataCollection[Zone.Wheel].Clone() as ZoneData},
                {Zone.Logo,OriginDataCollection[Zone.Logo].Clone() as ZoneData},
            };
        }

        #endregion Binding

        #region Response Events

        public bool SetEffect(Zone zone)
        {
            try {
                ZoneData mode = CacheDataCollection[zone];
                // The send runs on the thread pool while the caller blocks on Wait, so the awaits
                // inside don't need to resume on the calling thread's context; any failure comes
                // out of Wait as an exception and the catch turns it into false.
                Task<bool> task = Task.Run<bool>(async () =>
                {
                    bool isSuccess = await MouseLightingHelper.SetCommand(mode, null);
                    // Saving, updating origin and resending happen only after the device reports
                    // success, so a failed send leaves origin unchanged and the edit still shows
                    // as different. ResetTwoZoneEffect is not awaited.
                    if (isSuccess)
                    {
                        //Save to Registry
                        SaveSettingsToRegistry(zone);

                        //Set origin = CacheData
                        CloneFromCache(zone);

                        // 'origin' cache all data,
                        //because user need to know which lighting mode is different with origin effect
                        ResetTwoZoneEffect();
                    }
                    return isSuccess;
                });
                task.Wait();
                return task.Result;
            } catch (Exception) {
                return false;
            }

        }

        /// <summary>
        /// async void: callers, SetEffect included, get control back before the command finishes
        /// and can't see its result or exceptions. Sends Wheel as the main zone and Logo as the
        /// second, both taken from origin.
        /// </summary>
        public async void ResetTwoZoneEffect()
        {
            ZoneData wheelMode = OriginDataCollection[Zone.Wheel];
            ZoneData logoMode = OriginDataCollection[Zone.Logo];
            await MouseLightingHelper.SetCommand(wheelMode, logoMode);
        }

        public void SaveSettingsToRegistry(Zone zone)
        {
            // Writes registry values only; the device itself is not touched here.
            MouseLightingHelper.WriteRegistry(CacheDataCollection[zone]);
        }

        public bool IsDifferentWithOriginData(Zone zone)
        {
            ZoneData cache = CacheDataCollection[zone];
            ZoneData origin = OriginDataCollection[zone];

            // A different selected mode counts as a change before any mode data is compared.
            if (cache.SelectedMode != origin.SelectedMode) { return true; }

            MouseMode mode = cache.SelectedMode;

            BaseLightingObject cacheObj = cache.LightingPartDataSets[mode];
            BaseLightingObject originObj = origin.LightingPartDataSets[mode];

            if (MouseMode.Animation == mode)
            {
                MouseAnimationModeData cacheAniModelData = cacheObj.Data as MouseAnimationModeData;
                MouseAnimationModeData originAniModelData = originObj.Data as MouseAnimationModeData;
                return AniDataChanged(cacheAniModelData, originAniModelData);
            }
            if (MouseMode.DPI == mode)
            {
                //Ignore DPI mode change
                return false;
            }
            else
            {
                // Static and Off data are compared by their text; for example, cache "#FF0000"
                // against origin "#00FF00" gives true.
                if (cacheObj.Data.ToString() != originObj.Data.ToString()) { return true; }
            }

            return false;
        }

        /// <summary>
        /// Checks one given mode whether or not it is selected; Off and DPI always report no
        /// change here.
        /// </summary>
        public bool IsDifferentWithOriginData(Zone zone, MouseMode mode)
        {
            // Throws KeyNotFoundException if either zone lacks an entry for the given mode.
            ZoneData cache = CacheDataCollection[zone];
            ZoneData origin = OriginDataCollection[zone];

            BaseLightingObject cacheObj = cache.LightingPartDataSets[mode];
            BaseLightingObject originObj = origin.LightingPartDataSets[mode];

            if (MouseMode.Animation == mode)
            {
                MouseAnimationModeData cacheAniModelData = cacheObj.Data as MouseAnimationModeData;
                MouseAnimationModeData originAniModelData = originObj.Data as MouseAnimationModeData;
                return AniDataChanged(cacheAniModelData, originAniModelData);
            }
            else
            {
                if (mode == MouseMode.Static)
                {
                    if (cacheObj.Data.ToString() != originObj.Data.ToString()) { return true; }
                }

            }

            return false;

        }

        /// <summary>
        /// Animation mode
        /// </summary>
        private bool AniDataChanged(MouseAnimationModeData cache, MouseAnimationModeData origin)
        {

            // The checks run in order, and each later check runs only while no change has been
            // found: first the selected effect index, then that effect's speed, then its colours
            // according to the cache's scheme.
            bool DataChange = false;

            //Select effect change
            if (cache.Effect != origin.Effect) { DataChange = true; }

            int currentSelectedEffectIndex = cache.Effect;
            // Both lists are indexed by the cache's Effect, so the origin EffectList must hold at
            // least Effect+1 entries or this throws, even when the effect index already differed.
            AnimationLightingInfo cacheEffectObj = cache.EffectList[currentSelectedEffectIndex];
            AnimationLightingInfo originEffectObj = origin.EffectList[currentSelectedEffectIndex];

            // Speed change
            if (!DataChange && cacheEffectObj.Speed != originEffectObj.Speed) { DataChange = true; }

            //After Speed Gear change, check three different scheme color too
            if (!DataChange)
            {
                switch (cacheEffectObj.Scheme)
                {
                    case KeyboardLightingConsts.KbColorScheme.Preset:
                        {
                            // Preset colours are compared only for these four themes; for any
                            // other preset theme with unchanged speed, no change is reported.
                            if (cacheEffectObj.Themes == KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW ||
                                cacheEffectObj.Themes == KeyboardLightingConsts.KbThemes.Quake ||
                                cacheEffectObj.Themes == KeyboardLightingConsts.KbThemes.Game ||
                                cacheEffectObj.Themes == KeyboardLightingConsts.KbThemes.White)
                            {
                                if (cacheEffectObj.Themes != originEffectObj.Themes) { DataChange = true; }

                                if (cacheEffectObj.Scheme != originEffectObj.Scheme) { DataChange = true; }
                            }
                            break;
                        }
                    case KeyboardLightingConsts.KbColorScheme.Custom:
                        {
                            if (cacheEffectObj.Scheme != originEffectObj.Scheme) { DataChange = true; }

                            // A length mismatch already counts as a change, so the element loop
                            // below runs only when both lists have the same length.
                            if (cacheEffectObj.ColorArray.Count != originEffectObj.ColorArray.Count) { DataChange = true; }

                            if (!DataChange)
                            {
                                // Example: cache {"#FF0000","#00FF00"} against origin
                                // {"#FF0000","#0000FF"} stops at i = 1 with true.
                                for (int i = 0; i < cacheEffectObj.ColorArray.Count; i++)
                                {
                                    if (cacheEffectObj.ColorArray[i] != originEffectObj.ColorArray[i])
                                    {
                                        DataChange = true;
                                        break;
                                    }
                                }
                            }

                            break;
                        }
                }
            }
            return DataChange;
        }

        private void CloneFromCache(Zone zone)
        {
            // Removing first lets Add succeed when the zone already has an origin entry; the clone
            // keeps later cache edits out of origin.
            OriginDataCollection.Remove(zone);

            ZoneData clonedZoneData = CacheDataCollection[zone].Clone() as ZoneData;
            OriginDataCollection.Add(zone, clonedZoneData);
        }

        #endregion Response Events

        #region Get Obj
        public Zone GetUserLastApplyZone()
        {
            // Falls back to Wheel when no last zone was stored.
            return MouseLightingHelper.GetUserLastSelectZone();
        }

        #endregion Get Obj

    }
}
