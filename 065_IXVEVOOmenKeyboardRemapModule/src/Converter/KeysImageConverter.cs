/*
 * Turns a key image file name into a relative path under the static-mode assets folder, for a
 * one-way binding.
 */
using System;
using System.Windows.Data;

namespace IXVEVO.Omen.KeyboardRemapModule.Converter
{
    public class KeysImageConverter : IValueConverter
    {
        private const string imgSourcePath = @"..\Assets\StaticMode\{0}";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string path = string.Empty;
            // Non-string values and empty strings give an empty string rather than null. Example:
            // "KeyA.png" becomes ..\Assets\StaticMode\KeyA.png.
            if (value is string)
            {
                string name = (string)value;
                if (!string.IsNullOrEmpty(name))
                {
                    path = string.Format(imgSourcePath, name);
                }
            }

            return path;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
