using IXVEVO.Omen.Features.Services.Login.Management.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Login.Management.Utilities
{
    /// <summary>
    /// Expects the text, the normal style and the placeholder style, in that order. A value that is
    /// not a Style comes back as null.
    /// </summary>
    class GamerHandleStyleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
        {
            // Get data context text property
            string text = values[0] as string;

            // Compare data context text property to gamerhandle placholder
            // returned text is gamerhandle placeholder style or focusdeffered textbox style
            Style normalstyle = values[1] as Style;
            Style placeholderstyle = values[2] as Style;
            // An exact, case-sensitive match against the localized placeholder. Any other text,
            // including null, gets the normal style.
            if (string.Equals(text, Resources.Account_Placeholder_GamerHandle))
            {
                return placeholderstyle;
            }
            else
            {
                return normalstyle;
            }

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only, so the binding must not write back.
            throw new NotSupportedException();
        }
    }
}
