/*
 * Holds the settings for one per-core slider: which control it targets, its title, value and unit
 * items, its range and width, and the command to run when the value changes. None of its setters
 * raise change notifications.
 */
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Windows;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;

namespace IXVEVO.Omen.OverclockingModule.Models
{
    public class ActiveCoreSlider
    {
        public CONTROL_ID ActiveCoreID { get; set; }
        public IMenuItem ActiveSliderTitle { get; set; }
        public IMenuItem ActiveSliderValue { get; set; }
        public IMenuItem ActiveSliderValueUnit { get; set; }
        public double ActiveSliderMax { get; set; }
        public double ActiveSliderMin { get; set; }
        public IMenuItem SliderWidth { get; set; }
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>>  ActiveSliderValueChanged { get; set; }
    }

}
