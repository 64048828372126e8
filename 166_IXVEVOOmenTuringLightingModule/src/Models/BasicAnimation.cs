using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TuringLightingModule.Enum;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <summary>
    /// A basic animation content schema for turing lighting animation.
    /// </summary>
    public class BasicAnimation : ICloneable
    {
        /// <summary>
        /// Specify the lighting theme, see <see cref="AnimationTheme"/>.
        /// </summary>
        public AnimationTheme Theme { get; set; }

        /// <summary>
        /// Specify the color when <see cref="Theme"/> is <see cref="AnimationTheme.Custom"/>.
        /// </summary>
        public List<SolidColorBrush> CustomColor { get; set; }

        /// <summary>
        /// Specify the <see cref="KeyboardLightingConsts.LedRunSpeed"/>.
        /// </summary>
        public KeyboardLightingConsts.LedRunSpeed Speed { get; set; }

        /// <summary>
        /// Overload to detect whether the target has the same content with instance.
        /// </summary>
        public bool ContentEquals(BasicAnimation target)
        {
            bool result = true;

            // The counts are checked before the loop, so indexing target.CustomColor by position
            // never runs past its end.
            result &= (Theme == target.Theme);
            result &= (Speed == target.Speed);
            result &= (CustomColor.Count == target.CustomColor.Count);
            if(result == false)
            {
                return result;
            }

            // Colours are compared by position, so the same colours in a different order make the
            // animations unequal.
            for(int i = 0; i  < CustomColor.Count; i++)
            {
                if(CustomColor[i].Color.ToString() != target.CustomColor[i].Color.ToString())
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        #region copy the content
        /// <inheritdoc/>
        public object Clone()
        {
            var clone = new BasicAnimation();

            clone.Theme = Theme;
            clone.Speed = Speed;
            // Each brush is cloned into a new list. The copy shares neither list nor brushes with
            // this instance, so editing one never changes the other.
            clone.CustomColor = new List<SolidColorBrush>();
            foreach(var brush in CustomColor)
            {
                clone.CustomColor.Add(brush.Clone());
            }

            return clone;
        }
        #endregion
    }
}
