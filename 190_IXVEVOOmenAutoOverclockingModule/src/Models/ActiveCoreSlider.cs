/*
 * Describes one core slider: the core control it drives, its selected value as a menu item, and
 * its numeric bounds.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.IntelSDK.Models;
    public class ActiveCoreSlider
    {
        public CONTROL_ID ActiveCoreID { get; set; }
        public IMenuItem ActiveSliderValue { get; set; }
        public double ActiveSliderMax { get; set; }
        public double ActiveSliderMin { get; set; }

    }
}
