/*
 * A bindable slider entry for the audio views: range and step are kept as strings, SliderValue is
 * stored through the inherited SetProperty, and a command receives the slider's value-change
 * arguments.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using System;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Structs
{
    public class AudioSliderItem : MenuItem
    {
        private string _sliderValue;

        public string MaxValue
        { get; set; }

        public string MinValue
        { get; set; }
        public string Step
        { get; set; }
        public string SliderValue
        {
            get { return _sliderValue; }
            set => SetProperty(ref _sliderValue, value);
        }

        public DelegateCommand<RoutedPropertyChangedEventArgs<Double>> SliderValueChanged
        { get; set; }
    }
}
