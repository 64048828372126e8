/*
 * Plain data structs for memory lighting. The animation mode holds the chosen effect number and
 * effect data keyed by int, plus a default list that Json.NET skips. The static mode holds a
 * default and a current brush.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using System.Collections.Generic;
using System.Windows.Media;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Structs
{
    public struct AnimationModeData
    {
        public int Effect;
        [JsonIgnore]
        public List<LightingAnimationData> DefaultEffectList;
        public Dictionary<int, LightingAnimationData> EffectList;
    }

    public struct StaticModeData
    {
        public SolidColorBrush DefaultColor;
        public SolidColorBrush Color;
    }
}
