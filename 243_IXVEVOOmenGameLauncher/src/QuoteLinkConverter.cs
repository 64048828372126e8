/*
 * One-way converter that normalises a link through UrlValidator.SetProperFormat. Null, empty or
 * non-string values become an empty string, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.GameLauncher
{
   internal class QuoteLinkConverter : IValueConverter
   {
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         string link = value as string;

         if (string.IsNullOrEmpty(link))
         {
            return string.Empty;
         }

         return UrlValidator.SetProperFormat(link);
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}
