/*
 * Holds one animation effect's settings: scheme, theme, speed and custom colours. Clone copies the
 * colour list into a new List, so editing one copy's colours leaves the other unchanged; the enum
 * fields are plain values.
 */
#region Using Directives

using System.Collections.Generic;
using System;
using static IXVEVO.Omen.AccessoryMouseLightingModule.Models.AccessoryMouseLightingConsts;
using IXVEVO.Omen.Core.UI.Common.Models;

#endregion Using Directives

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Models
{
    //Each effect has different light theme , effect theme and speed setting
    public class AnimationLightingInfo : ICloneable
    {
        public MouseLightingEffect Effect;
        public KeyboardLightingConsts.KbColorScheme Scheme;
        public KeyboardLightingConsts.KbThemes Themes;
        public KeyboardLightingConsts.LedRunSpeed Speed;
        /// <summary>
        /// Custom colour strings in order; for the Custom scheme they go to MouseColorProvider, and
        /// the registry stores them as ColorArray0, ColorArray1 and so on.
        /// </summary>
        public List<string> ColorArray;

        public AnimationLightingInfo()
        {
            ColorArray = new List<string>();
        }


        public object Clone()
        {
            return new AnimationLightingInfo
            {
                Effect = this.Effect,
                Scheme = this.Scheme,
                Themes = this.Themes,
                Speed = this.Speed,
                ColorArray = new List<string>(this.ColorArray)
            };
        }
    }
}
