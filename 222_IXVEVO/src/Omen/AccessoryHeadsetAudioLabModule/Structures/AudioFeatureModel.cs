/*
 * Groups the view data for one audio feature row: a title with tip, a set of left button, middle
 * slider and right button, and an image item.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures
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
