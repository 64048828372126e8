/*
 * Groups per-core sliders into one observable collection, along with the display mode chosen for
 * them.
 */
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Windows;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.OverclockingModule.Models
{
    public class ActiveCoreSliderGroup
    {
        public ObservableCollection<ActiveCoreSlider> OCActiveCoreCollection  { get; set; }
        public ActiveCoreUIEnum ActMode { get; set; }
    }
}
