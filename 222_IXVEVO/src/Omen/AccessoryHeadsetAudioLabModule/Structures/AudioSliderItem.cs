/*
 * Describes a slider menu item whose range, step and current value are all held as strings, with a
 * command to run when the value changes.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using System.Windows;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures
{
    public class AudioSliderItem : MenuItem
    {
        public string MaxValue { get; set; }

        public string MinValue { get; set; }

        public string Step { get; set; }
        
        private string _sliderValue;
        /// <summary>
        /// Only SliderValue raises change notification, through the base SetProperty. MaxValue,
        /// MinValue and Step are plain properties.
        /// </summary>
        public string SliderValue { get => _sliderValue; set => this.SetProperty(ref _sliderValue, value); }

        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> SliderValueChanged { get; set; }
    }
}
