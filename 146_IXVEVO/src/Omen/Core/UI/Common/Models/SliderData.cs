/*
 * Slider settings: range, tick step, current value and a name, with a Clone that copies all of
 * them.
 */
using System;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class SliderData : ICloneable
    {
        public string Name;
        public double SliderValue_Maximum;
        public double SliderValue_Minimum;
        public double TickFrequency;
        public double CurrentValue;

        public SliderData()
        {

        }

        public SliderData(double sliderMax, double sliderMin, double value, double tick)
        {
            SliderValue_Maximum = sliderMax;
            SliderValue_Minimum = sliderMin;
            TickFrequency = tick;
            CurrentValue = value;
        }

        /// <summary>
        /// Arguments are passed in the constructor's order (max, min, value, tick); Name is copied
        /// separately because the constructor doesn't take it.
        /// </summary>
        public object Clone()
        {
            return new SliderData(SliderValue_Maximum, SliderValue_Minimum, CurrentValue, TickFrequency)
            {
                Name = Name
            };
        }
    }
}
