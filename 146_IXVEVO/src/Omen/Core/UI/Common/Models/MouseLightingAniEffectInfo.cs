/*
 * A plain data holder for a mouse lighting animation: effect number, color scheme, theme, speed,
 * direction, size and brush colors. All are public fields with no change notification.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class MouseLightingAniEffectInfo
    {
        public int Effect;
        public KeyboardLightingConsts.KbColorScheme Scheme;
        public KeyboardLightingConsts.KbThemes Themes;
        public KeyboardLightingConsts.LedRunSpeed Speed;
        public KeyboardLightingConsts.Directions Direction;
        public KeyboardLightingConsts.Intensities Size;
        public List<SolidColorBrush> ColorArray;
    }
}
