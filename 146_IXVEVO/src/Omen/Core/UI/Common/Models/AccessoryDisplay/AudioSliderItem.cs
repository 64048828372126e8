/*
 * Holds one menu entry's slider bounds, step and current value as strings, plus commands a view
 * can bind for value changes, mouse release and key input; handlers are assigned from outside.
 */
using System.Windows;
using System.Windows.Input;

using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay
{
    public class AudioSliderItem : MenuItem
    {
        public string MaxValue { get; set; }

        public string MinValue { get; set; }

        public string Step { get; set; }

        private string _sliderValue;
        public string SliderValue
        {
            get => _sliderValue;
            // Uses the inherited SetProperty instead of a plain assignment, so any change logic
            // there also applies.
            set => SetProperty(ref _sliderValue, value);
        }

        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> SliderValueChanged { get; set; }

        public DelegateCommand<object> SliderMouseUp { get; set; }

        public DelegateCommand<KeyEventArgs> SliderKeyInputCommand { get; set; }
    }
}
