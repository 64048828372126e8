/*
 * Groups core sliders in an observable collection, together with the UI mode they belong to.
 */
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public class ActiveCoreSliderGroup
    {
        public ObservableCollection<ActiveCoreSlider> OCActiveCoreCollection { get; set; }
        public ActiveCoreUIEnum ActMode { get; set; }
    }
}
