/*
 * One-way binding converter that turns an image path or URI string into a fully loaded, frozen
 * BitmapImage.
 */
using System.Windows.Media.Imaging;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace IXVEVO.Omen.OmenBroadcastModule.Converter
{
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            // Strings pointing at this module's embedded Assets are returned unchanged, with no
            // bitmap created.
            if (value.ToString().Contains("/IXVEVO.Omen.OmenBroadcastModule;component/Assets"))
            {
                return value;
            }

            var image = new BitmapImage();
            
            image.BeginInit();

            // Set the CacheOption to load the image into memory
            image.CacheOption = BitmapCacheOption.OnLoad; // Load into memory immediately

            image.UriSource = new Uri(value.ToString());
            image.EndInit();
            // Freeze to make it cross-thread accessible
            image.Freeze();

            return image;
        }

        public object ConvertBack(object value, Type targetType,
                                          object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
