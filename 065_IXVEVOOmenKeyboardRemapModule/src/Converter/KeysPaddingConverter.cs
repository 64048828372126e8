/*
 * Chooses the padding Thickness for a key from its name, for a one-way binding. The default is 3
 * on every side. Names in padding0NameList get no padding, and names in paddingUp3NameList get 3
 * on top only. Both lists are plain per-instance lookups, checked in that order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.KeyboardRemapModule.Converter
{
    public class KeysPaddingConverter : IValueConverter
    {
        
        /// <summary>
        /// set by keyname
        /// </summary>
        List<string> padding0NameList = new List<string>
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
        
        /// <summary>
        /// set by keyname
        /// </summary>
        List<string> paddingUp3NameList = new List<string> 
            {
                "KeyNumLock",
            };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The default applies to a null value and to any name in neither list.
            Thickness tmpP = new Thickness(3);
            if (value != null)
            {
                #region 改为价格list map难以隔开的组件，实现0-2px间距
                // The value is cast to string, so a non-string source throws InvalidCastException.
                // The zero-padding list is checked first, so a name in both lists would get 0.
                // Example: "KeyComma" gives Thickness(0), "KeyNumLock" gives (0,3,0,0), and "KeyA"
                // gives 3 all round.
                if (padding0NameList.Contains((string)value))
                {
                    tmpP = new Thickness(0);
                }
                #endregion
                else if (paddingUp3NameList.Contains((string)value))
                {
                    tmpP = new Thickness(0, 3, 0, 0);
                }

            }
            return tmpP;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
