using System;
using System.Windows.Data;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    /// <summary>
    /// General enum-to-integer converter -- requires that the enum type interact with that integer directly, eg not as a long or uint.
    /// </summary>
    public class EnumIntConverter : IValueConverter
    {
        /// <summary>
        /// The parameter must be the enum Type, or the result is 0. value.ToString() is parsed as a
        /// member name or numeric string, and an underlying value outside int range throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int retval = 0;

            if (parameter is Type)
            {
                retval = System.Convert.ToInt32(Enum.Parse(parameter as Type, value.ToString()));
            }

            return retval;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null when the parameter is not a Type.
            Enum valEnum = null;

            if (parameter is Type)
            {
                valEnum = (Enum)Enum.Parse(parameter as Type, value.ToString());
            }

            return valEnum;
        }
    }
}
