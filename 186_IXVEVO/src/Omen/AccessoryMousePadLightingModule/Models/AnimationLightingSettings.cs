/*
 * Holds the animation-mode choice for the pad: which effect is selected and one settings entry per
 * effect, with Clone delegating to Utilities.CloneJson.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    [Serializable]
    public class AnimationLightingSettings : ICloneable
    {
        public int CurrentEffectIndex;
        public List<KBLightingAniEffectInfo> EffectInfos;

        public object Clone()
        {
            return Utilities.CloneJson(this);
        }
    }
}
