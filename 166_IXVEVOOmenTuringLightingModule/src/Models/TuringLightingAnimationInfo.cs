using IXVEVO.Omen.TuringLightingModule.Enum;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <summary>
    /// Represent the schema of the turing lighting animation info.
    /// </summary>
    public class TuringLightingAnimationInfo : ICloneable
    {
        /// <summary>
        /// Specify the <see cref="AnimationType"/> enum data.
        /// </summary>
        public AnimationType Type { get; set; }

        /// <summary>
        /// Represents the list of basic animation.
        /// </summary>
        public List<BasicAnimation> Animations { get; set; }

        /// <summary>
        /// Represents the system vitals data.
        /// </summary>
        public SystemVitalsData SystemVital { get; set; }

        /// <summary>
        /// Represents the audio pulse data.
        /// </summary>
        public AudioPulseData AudioPulse { get; set; }

        /// <summary>
        /// Overload to detect whether the target has the same content with instance.
        /// </summary>
        public bool ContentEquals(TuringLightingAnimationInfo target)
        {
            // The type and nested objects are compared first, and the per-animation loop runs only
            // when they all match.
            bool result = (Type == target.Type) && (SystemVital.ContentEquals(target.SystemVital)) && (AudioPulse.ContentEquals(target.AudioPulse));
            if (result == false)
            {
                return result;
            }
            // The lengths are compared before the loop, so indexing target.Animations stays in
            // range.
            if (Animations.Count != target.Animations.Count)
            {
                return false;
            }
            // Animations are compared in pairs by position, so reordering them counts as a change.
            for (int index = 0; index < Animations.Count; index++)
            {
                if(Animations[index].ContentEquals(target.Animations[index]) == false)
                {
                    return false;
                }
            }

            return result;
        }

        #region copy the content
        /// <inheritdoc/>
        public object Clone()
        {
            var clone = new TuringLightingAnimationInfo();

            clone.Type = Type;
            // Every nested object is cloned, so the copy shares no list or brush with this
            // instance. The helpers rely on this to hand out data that callers may edit.
            clone.Animations = new List<BasicAnimation>();
            foreach (var value in Animations)
            {
                clone.Animations.Add((BasicAnimation)value.Clone());
            }
            clone.SystemVital = this.SystemVital.Clone() as SystemVitalsData;
            clone.AudioPulse = this.AudioPulse.Clone() as AudioPulseData;

            return clone;
        }
        #endregion
    }
}
