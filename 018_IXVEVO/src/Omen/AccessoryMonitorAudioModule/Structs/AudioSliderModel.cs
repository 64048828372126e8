/*
 * Groups the parts of one audio slider panel: a titled tip header, a left image path, the slider
 * itself, a peak meter bar and a bottom button.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Structs
{
    public class AudioSliderModel
    {
        public TextBlockTipModel SliderTopText
        { get; set; }

        public String SliderLeftImage
        { get; set; }

        public IMenuItem AudioSlider
        { get; set; }

        public IMenuItem AudioPeekMeterBar
        { get; set; }

        public IMenuItem SliderBottomButton
        { get; set; }
    }
}
