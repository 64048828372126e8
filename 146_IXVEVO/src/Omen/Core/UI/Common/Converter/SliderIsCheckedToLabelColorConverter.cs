/*
 * Maps a bool to one of two brushes taken from the application resources, and on the way back
 * passes the converter parameter through only for true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class SliderIsCheckedToLabelColorConverter : IValueConverter
    {
        /// <summary>
        /// Read once, when the type is first used, so the resources must already be loaded by then;
        /// a missing key or a non-brush value leaves the field null.
        /// </summary>
        static SolidColorBrush warmGreyColor = Application.Current.Resources["WarmGreyColor"] as SolidColorBrush;
        static SolidColorBrush whiteColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the value is null or not a bool.
            if ((bool)value == false)
            {
                return warmGreyColor;
            }

            return whiteColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source unchanged for anything other than true.
            if (!value.Equals(true))
            {
                return Binding.DoNothing;
            }
            return parameter;
        }
    }
}
