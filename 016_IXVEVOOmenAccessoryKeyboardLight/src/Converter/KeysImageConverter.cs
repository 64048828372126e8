/*
 * Turns a non-empty string image name into a relative path under the static-mode asset folder by
 * formatting it into imgSourcePath. Null, non-string or empty input gives an empty string, and
 * ConvertBack throws because conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Converter
{
    public class KeysImageConverter : IValueConverter
    {
        /// <summary>
        /// The name fills {0}, so a.png becomes ..\Assets\StaticMode\a.png.
        /// </summary>
        private const string imgSourcePath = @"..\Assets\StaticMode\{0}";
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string source = string.Empty;
            if (value is string)
            {
                var imgName = (string)value;
                if (!string.IsNullOrEmpty(imgName))
                {
                    source = string.Format(imgSourcePath, imgName);
                }
            }
            return source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
