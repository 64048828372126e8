/*
 * Bindable view model for one LED dot: its fill brush, canvas position and style. Color changes
 * are pushed through the UI dispatcher, so they can come from any thread.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Models
{
    using System.Windows;
    using System.Windows.Media;
    using Prism.Mvvm;

    public class LEDDataContext : BindableBase
    {
        /// <summary>
        /// New LEDs start as a mid grey, RGB 117,117,117.
        /// </summary>
        private SolidColorBrush _ledColor = new SolidColorBrush(Color.FromRgb(117, 117, 117));
        private double _positionLeft;
        private double _positionTop;
        private Style _ledStyle;

        public SolidColorBrush LEDColor
        {
            get => _ledColor;
            // Dispatcher.Invoke runs SetProperty synchronously on the UI thread, so the change
            // notification fires there and the setter blocks until it does.
            set => Application.Current.Dispatcher.Invoke(() => SetProperty(ref _ledColor, value));
        }

        public double PositionLeft
        {
            get => _positionLeft;
            set => SetProperty(ref _positionLeft, value);
        }

        public double PositionTop
        {
            get => _positionTop;
            set => SetProperty(ref _positionTop, value);
        }
        public Style LEDStyle
        {
            get => _ledStyle;
            set => SetProperty(ref _ledStyle, value);
        }

    }
}
