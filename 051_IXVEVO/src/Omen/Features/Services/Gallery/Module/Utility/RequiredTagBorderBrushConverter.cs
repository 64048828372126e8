/*
 * Returns a border brush for a required tag. A true value gives a new RGB(251,178,22) brush. False
 * or null gives the application's Gallery_BorderBrush resource. A value that is neither null nor
 * bool throws on the cast. ConvertBack always throws, so the binding must be one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Utility
{
	public class RequiredTagBorderBrushConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value != null)
			{
				bool flag = (bool)value;

				if (flag == true)
				{
					return new SolidColorBrush
					{
						Color = Color.FromRgb(251, 178, 22)
					};
				}
				else
				{
					return Application.Current.Resources["Gallery_BorderBrush"];
				}
			}
			else
			{
				return Application.Current.Resources["Gallery_BorderBrush"];
			}
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
