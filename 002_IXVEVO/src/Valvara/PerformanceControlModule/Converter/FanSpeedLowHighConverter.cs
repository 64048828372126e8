/*
 * Returns true when the value's text equals the parameter's text; converting back turns true into
 * the parameter as an int and leaves the source unchanged for anything else.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace IXVEVO.Omen.PerformanceControlModule.Converter
{
	public class FanSpeedLowHighConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (value.ToString().Equals(parameter.ToString()))
			{
				return true;
			}
			return false;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			if (value.Equals(true))
				return System.Convert.ToInt32(parameter);
			else
				return Binding.DoNothing;
		}
	}
}
