/*
 * Plain holder for one slider row: a left image path, the slider, a peak meter bar and a bottom
 * button.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Models
{
    public class AudioSliderControl
    {
        public string SliderLeftImage { get; set; }
        public IMenuItem AudioSlider { get; set; }
        public IMenuItem AudioPeakMeterBar { get; set; }
        public IMenuItem SliderBottomButton { get; set; }
    }
}
