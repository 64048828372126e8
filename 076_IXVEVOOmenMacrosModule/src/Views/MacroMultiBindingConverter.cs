/*
 * Styles the last entry of a list differently from the rest, given the item count in value[0] and
 * the entry's index in value[1], both as int. With parameter "FontStyle" the last entry is italic
 * and the others normal; with "Foreground" it gets TopNavInactiveForegroundColor and the others
 * WhiteColor; any other parameter yields null. Example: with 3 items, only index 2 counts as last.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace IXVEVO.Omen.MacrosModule.Views
{
    public class MacroMultiBindingConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            int itemsCount = (int)value[0];
            int index = (int)value[1];
            object retVal = null;
            if (parameter.ToString().Equals("FontStyle"))
            {
                retVal = FontStyles.Normal;
                if (index == (itemsCount - 1))
                {
                    retVal = FontStyles.Italic;
                }
            }
            if (parameter.ToString().Equals("Foreground"))
            {
                retVal= System.Windows.Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                if (index == (itemsCount - 1))
                {
                    retVal = System.Windows.Application.Current.Resources["TopNavInactiveForegroundColor"] as SolidColorBrush;
                }
            }         
            return retVal;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
