/*
 * Maps a DeviceInformation bound in WPF to a pack URI string for its device icon. The icon is
 * chosen by prefix match on the lowercase name of the device's Type value. Convert delegates to
 * the static GetIconSource, which can also be called directly, and ConvertBack always throws, so
 * the converter works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;

namespace IXVEVO.Omen.FirmwareUpdateModule.Converter
{
    class DeviceTypeToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a DeviceInformation, including null, yields an empty string
            // rather than the fallback icon.
            string iconSource = "";

            if (value is DeviceInformation)
            {
                iconSource = GetIconSource((DeviceInformation)value);
            }

            return iconSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("BoolToFwUpdateIndicatorIconPath: Cannot convert back");
        }

        public static string GetIconSource(DeviceInformation device)
        {
            // The prefix tests run in order and the first match wins, so "mousepad" is tested
            // before "mouse". A type that lowercases to "mousepad" also starts with "mouse" and
            // would otherwise get the mouse icon.
            string devName = device.Type.ToString().ToLower();

            if (devName.StartsWith("display"))
            {
                return "/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_display.png";
            }
            else if (devName.StartsWith("mousepad"))
            {
                return "/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_mousepad.png";
            }
            else if (devName.StartsWith("mouse"))
            {
                return "/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_mccree.png";
            }
            else if (devName.StartsWith("accelerator"))
            {
                return "/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_accelerator.png";
            }
            else if (devName.StartsWith("headset"))
            {
                return "/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_headset.png";
            }
            else if (devName.StartsWith("speaker"))
            {
                return "/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_viper.png";
            }
            else if (devName.StartsWith("keyboard"))
            {
                return "/IXVEVO.Omen.FirmwareUpdateModule;component/Assets/icon_keyboard.png";
            }
            else
            {
                // A type that matches none of the prefixes gets the generic firmware-updates icon
                // from the shared UI assembly.
                return "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_firmware_updates.png";
            }
        }
    }
}
