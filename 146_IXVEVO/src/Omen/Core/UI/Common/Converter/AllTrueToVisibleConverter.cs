/*
 * Decides a Visibility from a multi-binding. The result stays Visible unless a bound bool breaks
 * the rule: normally any false value, or any true value when the parameter inverts the test. The
 * converter parameter is read as text, and "hidden" in any case picks Hidden over Collapsed as the
 * non-visible result. Values that are not bool are skipped, and ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    /// <summary>
    /// Checks if passed boolean values to convert visisibility
    /// </summary>
    [ValueConversion(typeof(bool[]), typeof(Visibility))]
    public class AllTrueToVisibleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var retVal = Visibility.Visible;
            var hidden = false;
            var inverted = false;

            // A null parameter leaves both flags false, so a non-visible result collapses rather
            // than hides.
            var ps = parameter?.ToString();
            // if the second param is "hidden", this converter will hide
            // instead of collapse.
            if (ps != null && 
                    ps.ToLower().Contains("hidden"))
            {
                hidden = true;
            }

            // Any "!", or "not" or "invert" in any case, turns the test around, so a parameter
            // such as "!hidden" sets both flags.
            if (ps != null && (ps.Contains("!") ||
                    ps.ToLower().Contains("not") || ps.ToLower().Contains("invert")))
            {
                inverted = true;
            }

            // An empty or null value list counts as not visible.
            if (values == null || values.Length < 1)
            {
                if (hidden)
                {
                    retVal = Visibility.Hidden;
                }
                else
                {
                    retVal = Visibility.Collapsed;
                }
                return retVal;
            }

            // The first deciding value ends the loop. Example: values {true, false} with parameter
            // "hidden" give Hidden at the false value, while with "invert" the true value gives
            // Collapsed.
            foreach (var t in values)
            {
                if (!inverted && t is bool && !(bool)t)
                {
                    if (!inverted && !(bool)t)
                    {
                        if (hidden)
                        {
                            retVal = Visibility.Hidden;
                            break;
                        }
                        else
                        {
                            retVal = Visibility.Collapsed;
                            break;
                        }
                    }
                }
                else
                {
                    if (inverted && t is bool && (bool)t)
                    {
                        if (hidden)
                        {
                            retVal = Visibility.Hidden;
                            break;
                        }
                        retVal = Visibility.Collapsed;
                        break;
                    }
                }
            }

            return retVal;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
