/*
 * Plain data holders for one audio feature row: a name with tip, an image, and a control of left
 * button, middle slider and right button.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Structs
{
    public class AudioFeatureModel
    {
        public TextBlockTipModel FeatureName { get; set; }
        public AudioONOFFContorlModel FeatureButtons { get; set; }
        public IMenuItem FeatureImage { get; set; }
    }
    public class AudioONOFFContorlModel
    {
        public IMenuItem LeftButton { get; set; }
        public IMenuItem MiddleSlider { get; set; }
        public IMenuItem RightButton { get; set; }
    }
}
