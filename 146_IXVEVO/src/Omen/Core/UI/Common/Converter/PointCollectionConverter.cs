/*
 * Turns a "x,y x,y …" string into a PointCollection for a one-way WPF binding; ConvertBack is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{

    public class PointCollectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string points)
            {
                PointCollection convertedPoints = new PointCollection();
                // Splitting on single spaces leaves empty entries for doubled spaces; these, and
                // any pair that fails to parse, are skipped without error. Parsing uses the
                // invariant culture, so '.' is the decimal separator.
                string[] pairs = points.Split(' ');
                foreach (string pair in pairs)
                {
                    string[] xy = pair.Split(',');
                    if (xy.Length == 2 && double.TryParse(xy[0], NumberStyles.Any, CultureInfo.InvariantCulture, out double x) && double.TryParse(xy[1], NumberStyles.Any, CultureInfo.InvariantCulture, out double y))
                    {
                        convertedPoints.Add(new Point(x, y));
                    }
                }
                return convertedPoints;
            }
            // Any non-string value, including null, gives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
