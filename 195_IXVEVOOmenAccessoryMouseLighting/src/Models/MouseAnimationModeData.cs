/*
 * Holds Animation mode settings. Effect is an index into EffectList, and the comparisons and the
 * command builder use it that way. Clone deep-copies every AnimationLightingInfo, so the copy's
 * effects can be edited without changing the source.
 */
#region Using Directives

using System.Collections.Generic;
using System;
using static IXVEVO.Omen.AccessoryMouseLightingModule.Models.AccessoryMouseLightingConsts;
using IXVEVO.Omen.Core.UI.Common.Models;

#endregion Using Directives

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Models
{
    //This obj is for Animation mode
    //Each effect has different light theme , effect theme and speed setting
    public class MouseAnimationModeData : ICloneable
    {
        /// <summary>
        /// An index, not a MouseLightingEffect value; the registry load orders the list ColorLoop,
        /// Breathing, Blinking to match it.
        /// </summary>
        public int Effect;
        public List<AnimationLightingInfo> EffectList;
        public MouseAnimationModeData()
        {
            EffectList = new List<AnimationLightingInfo>();
        }

        public object Clone()
        {
            MouseAnimationModeData clonedEffectList = new MouseAnimationModeData
            {
                Effect = this.Effect,
                EffectList = new List<AnimationLightingInfo>()
            };
            
            foreach (var item in EffectList)
            {
                clonedEffectList.EffectList.Add(item.Clone() as AnimationLightingInfo);
            }
            return clonedEffectList;
        }
    }
}
