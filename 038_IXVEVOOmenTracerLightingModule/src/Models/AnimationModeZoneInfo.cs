/*
 * Holds the animation settings of one zone: colour scheme, theme and LED speed.
 */
using System;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public class AnimationModeZoneInfo : ICloneable
    {
        public KeyboardLightingConsts.KbColorScheme Scheme { get; set; }
        public KeyboardLightingConsts.KbThemes Theme { get; set; }
        public KeyboardLightingConsts.LedRunSpeed LedSpeed { get; set; }

        /// <summary>
        /// Builds a new instance and copies the three property values into it, so changing a
        /// property on the copy leaves the source unchanged.
        /// </summary>
        public object Clone()
        {
            return new AnimationModeZoneInfo()
            {
                Scheme = this.Scheme,
                Theme = this.Theme,
                LedSpeed = this.LedSpeed,
            };
        }
    }

}
