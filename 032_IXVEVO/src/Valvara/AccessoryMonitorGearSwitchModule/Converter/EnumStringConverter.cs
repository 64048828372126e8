/*
 * Turns an InputSourceTypes value into display text for a WPF binding, and works one way only.
 * Only the USB-C1 label takes localized text from resources; HDMI and DisplayPort names are fixed
 * strings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Converter
{
    public class EnumStringConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Stays empty for a null value, a value of another type or an enum member with no case
            // below.
            string result = string.Empty;

            try
            {
                // For a null value GetType throws, the empty catch absorbs it, and the converter
                // returns the empty string.
                if ( typeof( InputSourceTypes ) == value.GetType() )
                {
                    switch ( (InputSourceTypes)value )
                    {
                        case InputSourceTypes.USB_C1_Video:
                            result = "USB-C1 " + Resources.Text_Video;
                            break;
                        case InputSourceTypes.HDMI1:
                            result = "HDMI 1";
                            break;
                        case InputSourceTypes.HDMI2:
                            result = "HDMI 2";
                            break;
                        case InputSourceTypes.DisplayPort:
                            result = "DisplayPort";
                            break;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Bindings that use this converter must be one-way, since writing back throws.
            throw new NotSupportedException();
        }
    }
}
