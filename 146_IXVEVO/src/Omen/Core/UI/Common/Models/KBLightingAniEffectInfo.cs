/*
 * Holds one keyboard animation setting (effect, color scheme, theme, speed, direction, size and a
 * brush list) and copies it into another instance. The brushes are cloned so the copy can be
 * edited apart from the source.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class KBLightingAniEffectInfo
    {
        public int Effect;
        public KeyboardLightingConsts.KbColorScheme Scheme;
        public KeyboardLightingConsts.KbThemes Themes;
        public KeyboardLightingConsts.LedRunSpeed Speed;
        public KeyboardLightingConsts.Directions Direction;
        public KeyboardLightingConsts.Intensities Size;
        public List<SolidColorBrush> ColorArray;

        public void CopyTo(KBLightingAniEffectInfo target)
        {
            if (target == null)
            {
                return;
            }
            // Walks every instance field by reflection, so a newly added field is copied without
            // changing this method; only ColorArray gets a deep copy, and every other field is
            // assigned directly.
            foreach (var field in this.GetType().GetFields(
                                     BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                if (field.Name == "ColorArray")
                {
                    target.ColorArray = new List<SolidColorBrush>();
                    // The source ColorArray must not be null here, or the foreach throws.
                    foreach (var color in this.ColorArray)
                    {
                        target.ColorArray.Add(color.Clone());
                    }
                }
                else
                {
                    field.SetValue(target, field.GetValue(this));
                }
            }
        }
    }
}
