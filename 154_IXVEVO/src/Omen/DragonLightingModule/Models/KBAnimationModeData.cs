/*
 * Value type pairing an effect number with a list of animation effect entries; copies of it share
 * the same list.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    public struct KBAnimationModeData
    {
        /// <summary>
        /// effect
        /// </summary>
        public int Effect;

        public List<KBLightingAniEffectInfo> EffectList;
    }
}
