/*
 * Maps an avatar file name to an image. It first looks the name up among the images/avatar
 * resources of the IXVEVO.UnifiedLogin assembly, and otherwise loads it from the Gallery module's
 * Assets folder. Any exception, including one from a null value, yields
 * DependencyProperty.UnsetValue.
 */
using IXVEVO.UnifiedLogin.Utilities;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class AvatarNameToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var iconName = value.ToString();
                if (!string.IsNullOrEmpty(iconName))
                {
                    var source = "pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/Avatar/" + iconName;
                    var fileUtils = new FileUtils();
                    // The check uses a lower-case resource path, while the pack URI keeps the
                    // name's original casing.
                    if (fileUtils.ResourceExists("images/avatar/" + iconName, "IXVEVO.UnifiedLogin"))
                    {
                        return new BitmapImage(new Uri(source));
                    }
                }

                // This is also reached for an empty name, or for one not found in the UnifiedLogin
                // resources.
                return new BitmapImage(
                    new Uri("pack://application:,,,/IXVEVO.Omen.Features.Services.Gallery.Module;component/Assets/" + iconName));
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// One-way only: the source is left unset.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
