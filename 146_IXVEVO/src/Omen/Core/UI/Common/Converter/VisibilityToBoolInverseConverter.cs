using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    /// <summary>
    /// Provides functionality for conversion of Visibility to their logical inverse value.
    /// </summary>
    public class VisibilityToBoolInverseConverter : IValueConverter
    {
        /// <summary>
        /// Gets or Sets the VisibilityToBool for this VisibilityToBoolInverseConverter.
        /// </summary>
        public IValueConverter VisibilityToBool
        {
            // Must be assigned, usually from XAML resources, before Convert runs.
            get;
            set;
        }

        /// <summary>
        /// Gets or Sets the BoolToInverse for this VisibilityToBoolInverseConverter.
        /// </summary>
        public IValueConverter BoolToInverse
        {
            // Receives the output of VisibilityToBool as its input value.
            get;
            set;
        }

        /// <summary>
        /// Converts <see cref="Visibility" /> to their logical inverse.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both converters must be set before the first binding evaluates; the first result is
            // passed straight to the second, with the same target type, parameter and culture.
            var valueAsBool = VisibilityToBool.Convert(value, targetType, parameter, culture);
            return BoolToInverse.Convert(valueAsBool, targetType, parameter, culture);
        }

        /// <summary>
        /// This method is irrelevant to the processing at hand.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning UnsetValue makes a two-way binding skip the source update.
            return DependencyProperty.UnsetValue;
        }
    }
}
