/*
 * Holds one default animation setting: a lighting mode, a theme, a list of custom brushes and a
 * run speed. Copying the struct copies the list reference, not the list.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TracerLightingModule.Enums;
using System.Collections.Generic;
using System.Windows.Media;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public struct AniThemeDefault
    {
        public TracerLightIngMode Mode;
        public KbThemes Theme {
            get => theme;
            set => theme = value;
        }

        KbThemes theme;
        public List<SolidColorBrush> CustomColor;
        public LedRunSpeed Speed;
    }
}
