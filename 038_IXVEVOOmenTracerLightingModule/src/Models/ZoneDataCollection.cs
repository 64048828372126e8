/*
 * Stores one ZoneData per lighting mode for a single zone and wake or sleep state, and tracks the
 * active mode. It maps the UI's menu choice of Static, Off or Animation to and from a concrete
 * TracerLightIngMode. AnimationLightingIndex records which animation mode the Animation choice
 * restores. The getters index DataCollection directly, so the needed modes must be added, for
 * example through WakeSleepData.AddDataToCollection, before they are read.
 */
using System;
using IXVEVO.Omen.TracerLightingModule.Enums;
using System.Collections.Generic;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public class ZoneDataCollection : ICloneable
    {
        public WakeSleepMode WakeSleepMode;
        public Zone LightingZone;
        /// <summary>
        /// Starts as StaticColor from the constructor. Callers that assign it directly can set any
        /// mode.
        /// </summary>
        public TracerLightIngMode CurrentLightingMode;
        /// <summary>
        /// Starts as Blinking. Nothing in this class writes it except the constructor and Clone.
        /// </summary>
        public TracerLightIngMode AnimationLightingIndex;

        public Dictionary<TracerLightIngMode, ZoneData> DataCollection = new Dictionary<TracerLightIngMode, ZoneData>();

        public ZoneDataCollection(WakeSleepMode wsMode, Zone zone)
        {
            this.WakeSleepMode = wsMode;
            this.LightingZone = zone;
            this.CurrentLightingMode = TracerLightIngMode.StaticColor;
            this.AnimationLightingIndex = TracerLightIngMode.Blinking;
        }

        /// <summary>
        /// Throws KeyNotFoundException unless all five animation modes are present. The returned
        /// dictionary is new, but it holds the same ZoneData instances, not copies.
        /// </summary>
        public Dictionary<TracerLightIngMode, ZoneData> GetAnimationObj()
        {
            return new Dictionary<TracerLightIngMode, ZoneData>() {

                { TracerLightIngMode.Breathing, DataCollection[TracerLightIngMode.Breathing] },
                { TracerLightIngMode.ColorLoop, DataCollection[TracerLightIngMode.ColorLoop] },
                { TracerLightIngMode.Blinking, DataCollection[TracerLightIngMode.Blinking] },
                { TracerLightIngMode.AudioPulse, DataCollection[TracerLightIngMode.AudioPulse] },
                { TracerLightIngMode.SystemVitals, DataCollection[TracerLightIngMode.SystemVitals] }
            };
        }

        public ZoneData GetStaticObj()
        {
            return DataCollection[TracerLightIngMode.StaticColor];
        }

        /// <summary>
        /// Throws if the current mode has no entry. For example, after
        /// SetCurrentSelectMode(MenuMode.Off) this works only if an OFF entry was added.
        /// </summary>
        public ZoneData GetCurrentLightingObj()
        {
            return DataCollection[CurrentLightingMode];
        }

        /// <summary>
        /// Get selected menu mode
        /// </summary>
        /// <returns></returns>
        public MenuMode GetCurrentSelectMode()
        {
            // Every mode other than StaticColor and OFF, including ModeChanging, maps to
            // Animation. For example, Breathing maps to MenuMode.Animation.
            MenuMode mode = MenuMode.Animation;
            switch (this.CurrentLightingMode)
            {
                case TracerLightIngMode.StaticColor:
                    mode = MenuMode.Static;
                    break;
                case TracerLightIngMode.OFF:
                    mode = MenuMode.Off;
                    break;
                default:
                    mode = MenuMode.Animation;
                    break;
            }

            return mode;
        }

        /// <summary>
        /// MenuMode.None matches no case, so CurrentLightingMode stays unchanged. Choosing
        /// Animation after Off sets the mode to AnimationLightingIndex, which is Blinking unless it
        /// has been changed.
        /// </summary>
        public void SetCurrentSelectMode(MenuMode mode)
        {
            switch (mode)
            {
                case MenuMode.Static:
                    this.CurrentLightingMode = TracerLightIngMode.StaticColor;
                    break;
                case MenuMode.Off:
                    this.CurrentLightingMode = TracerLightIngMode.OFF;
                    break;
                case MenuMode.Animation:
                    this.CurrentLightingMode = this.AnimationLightingIndex;
                    break;
            }
        }

        /// <summary>
        /// A deep copy: each ZoneData is cloned under the same mode key, and the two mode fields
        /// carry over.
        /// </summary>
        public object Clone()
        {
            var newObj = new ZoneDataCollection(this.WakeSleepMode, this.LightingZone);
            newObj.CurrentLightingMode = this.CurrentLightingMode;
            newObj.AnimationLightingIndex = this.AnimationLightingIndex;
            foreach (var item in this.DataCollection.Keys)
            {
                var data = this.DataCollection[item].Clone() as ZoneData;
                newObj.DataCollection.Add(item, data);
            }
            return newObj;
        }
    }
}
