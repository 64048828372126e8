/*
 * Bundles one audio slider panel: a title with tip, a left image path, the slider, a peak meter
 * bar and a button beneath it.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures
{
    public class AudioSliderModel
    {
        public TextBlockTipModel SliderTopText { get; set; }
        public string SliderLeftImage { get; set; }
        public IMenuItem AudioSlider { get; set; }
        public IMenuItem AudioPeekMeterBar { get; set; }
        public IMenuItem SliderBottomButton { get; set; }
    }
}
