/*
 * Holds model objects for a mouse lighting zone and its animation settings, and each can deep-copy
 * itself. BaseLightingObject holds the zone's mode and untyped Data; MouseAnimationModeData holds
 * one AnimationLightingInfo per effect plus the index of the chosen one.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse
{
    public class AnimationLightingInfo : ICloneable
    {
        public MouseLightingEffect Effect;
        public KeyboardLightingConsts.KbColorScheme Scheme;
        public KeyboardLightingConsts.KbThemes Themes;
        public KeyboardLightingConsts.LedRunSpeed Speed;
        public List<string> ColorArray;
        public AnimationLightingInfo()
        {
            ColorArray = new List<string>();
        }

        /// <summary>
        /// ColorArray is copied into a new list, so editing the clone's colours leaves the original
        /// alone.
        /// </summary>
        public object Clone()
        {
            return new AnimationLightingInfo()
            {
                Effect = this.Effect,
                Scheme = this.Scheme,
                Themes = this.Themes,
                Speed = this.Speed,
                ColorArray = new List<string>(ColorArray)
            };
        }
    }
    public class MouseAnimationModeData : ICloneable
    {
        /// <summary>
        /// Index into EffectList of the active effect.
        /// </summary>
        public int Effect;
        public List<AnimationLightingInfo> EffectList;
        public MouseAnimationModeData()
        {
            EffectList = new List<AnimationLightingInfo>();
        }

        public object Clone()
        {
            MouseAnimationModeData result = new MouseAnimationModeData()
            {
                Effect = this.Effect,
                EffectList = new List<AnimationLightingInfo>()
            };

            // Each entry is cloned, so the copy shares no AnimationLightingInfo with the original.
            foreach (var item in EffectList)
            {
                result.EffectList.Add(item.Clone() as AnimationLightingInfo);
            }
            return result;
        }
    }

    public class BaseLightingObject : ICloneable
    {
        public MouseMode Mode;
        public MouseZone LightingZone;
        public object Data;
        public object Clone()
        {
            BaseLightingObject baseLightingObject = new BaseLightingObject()
            {
                Mode = this.Mode,
                LightingZone = this.LightingZone,
            };
            // This is an exact type test: only MouseAnimationModeData is deep-copied. Any other
            // Data, subclasses included, comes back as its string form, and null Data throws on
            // GetType.
            if (Data.GetType().Equals(typeof(MouseAnimationModeData)))
            {
                var animations = Data as MouseAnimationModeData;
                baseLightingObject.Data = animations.Clone();
            }
            else
            {
                baseLightingObject.Data = Data.ToString();
            }

            return baseLightingObject;
        }
    }
}
