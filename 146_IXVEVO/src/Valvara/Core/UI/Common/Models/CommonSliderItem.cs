using System.Windows;
using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// The common slider item
    /// </summary>
    public class CommonSliderItem : MenuItem
    {
        #region Private Members

        /// <summary>
        /// The slider value, minimum, maximum and step are all strings. Only SliderValue raises
        /// change notification.
        /// </summary>
        private string _sliderValue;
        #endregion

        #region Properties

        public string MaxValue { get; set; }

        public string MinValue { get; set; }

        public string Step { get; set; }

        /// <summary>
        /// The slider value
        /// </summary>
        public string SliderValue
        {
            get => _sliderValue;

            set => SetProperty(ref _sliderValue, value);
        }

        /// <summary>
        /// The value Changed Commmand
        /// </summary>
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> SliderValueChanged { get; set; }
        #endregion
    }
}
