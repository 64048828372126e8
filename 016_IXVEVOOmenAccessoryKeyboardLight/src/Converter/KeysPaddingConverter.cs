/*
 * Chooses the margin around a key from its name string. The listed punctuation and keypad names
 * get no padding, KeyNumLock gets 3 on top only, and every other name, including a null value,
 * gets 3 on all sides. Conversion is one-way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Converter
{
    public class KeysPaddingConverter : IValueConverter
    {
        /// <summary>
        /// Names must match exactly and case-sensitively to get Thickness(0).
        /// </summary>
        readonly List<string> padding0NameList = new List<string>()
        {
            "KeyEqual",
            "KeyComma",
            "KeyColon",
            "KeyDot",
            "KeyHyphen",
            "KeyQuote",
            "KeyPadStar",
            "KeyPadHyphen",
            "KeyPadPlus",
            "KeyPadDot",
        };
        readonly List<string> paddingUp3NameList = new List<string>()
        {
            "KeyNumLock",
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This uniform 3 is returned when the value is null or in neither list.
            Thickness thickness = new Thickness(3);
            if (value!=null)
            {
                // A non-null value that is not a string throws InvalidCastException at this cast.
                if (padding0NameList.Contains((string)value))
                {
                    thickness = new Thickness(0);
                }
                else if (paddingUp3NameList.Contains((string)value))
                {
                    thickness = new Thickness(0, 3, 0, 0);
                }
            }
            return thickness;            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
