/*
 * Shows an element only when the bound upload status equals the status named by the converter
 * parameter, and collapses it otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class ImageStatusVisiblityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var current = (ImageUploadStatus)value;
            // The parameter must be the name of an enum member: an unknown name makes Enum.Parse
            // throw, and a null parameter fails on ToString.
            var hidden = (ImageUploadStatus)Enum.Parse(typeof(ImageUploadStatus), parameter.ToString());

            return current == hidden ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
