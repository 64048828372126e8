/*
 * Shortens text to fit a WPF width by measuring candidate strings with FormattedText, and converts
 * digits for Arabic cultures. EllipsizeStringOnGivenDelimiter keeps everything from the first
 * delimiter onward. It binary-searches for the longest leading part that still fits in front of an
 * ellipsis. For right-to-left cultures it reverses the string before and after the search, so the
 * same search applies.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class StringUtilities
    {
        private const char ELLIPSIS = '…';

        public StringUtilities()
        {
        }

        public string EllipsizeStringOnGivenDelimiter(
            double maxWidth,
            string text,
            char delimiter,
            CultureInfo culture,
            Typeface typeface,
            double fontsize,
            Brush foreground,
            double margins)
        {
            // Empty text or a non-positive width gives an empty string. An infinite width returns
            // the text unchanged without measuring it.
            if (string.IsNullOrEmpty(text) || maxWidth <= 0.0)
            {
                return string.Empty;
            }

            if (maxWidth == double.PositiveInfinity)
            {
                return text;
            }

            bool flag = !culture.TextInfo.IsRightToLeft;
            FlowDirection direction = flag ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            if (TextFitsTextBlock(text, direction, typeface, fontsize, foreground, maxWidth, margins))
            {
                return text;
            }

            int floor = 0;
            int ceiling = text.Length;
            if (!flag)
            {
                text = ReverseString(text);
            }

            // The delimiter must come after position 0 for the tail to be kept. For example, "Long
            // name:42" with ':' keeps ":42". If the delimiter is missing or first, right is empty
            // and the result is plain truncation with a trailing ellipsis.
            var num = text.IndexOf(delimiter);
            var right = num > 0 ? text.Substring(text.IndexOf(delimiter)) : string.Empty;
            num = GetEndpointOfLongestStringThatFits(text, floor, ceiling, right, direction, typeface, fontsize, foreground, maxWidth, margins);
            string text2 = text.Substring(0, num) + '…' + right;
            if (!flag)
            {
                text2 = ReverseString(text2);
            }

            return text2;
        }

        /// <summary>
        /// Binary search over prefix lengths of str, testing each as prefix plus ellipsis plus
        /// right. Take 10 characters where length 7 fits and 8 does not. (0,10) tests 5, which
        /// fits, so floor becomes 5. (5,10) tests 8, which fails, so ceiling becomes 8. (5,8) tests
        /// 7, which fits, so floor becomes 6. (6,8) tests 7 again, so floor becomes 7, and the
        /// 1-wide range returns 7.
        /// </summary>
        private int GetEndpointOfLongestStringThatFits(
            string str,
            int floor,
            int ceiling,
            string right,
            FlowDirection direction,
            Typeface typeface,
            double fontsize,
            Brush foreground,
            double maxWidth,
            double margins)
        {
            int num = (ceiling - floor) / 2;
            if (num <= 0)
            {
                return floor;
            }

            string ellipsizedString = GetEllipsizedString(str.Substring(0, ceiling - num), right);
            if (TextFitsTextBlock(ellipsizedString, direction, typeface, fontsize, foreground, maxWidth, margins))
            {
                floor += num;
            }
            else
            {
                ceiling -= num;
            }

            return GetEndpointOfLongestStringThatFits(str, floor, ceiling, right, direction, typeface, fontsize, foreground, maxWidth, margins);
        }

        private string GetEllipsizedString(string left, string right)
        {
            return left + '…' + right;
        }

        /// <summary>
        /// Measures with the current UI culture rather than the culture passed to the caller, at a
        /// pixels-per-dip of 1.0. The width must not exceed maxWidth minus margins.
        /// </summary>
        private bool TextFitsTextBlock(
            string candidateText,
            FlowDirection direction,
            Typeface typeface,
            double fontsize,
            Brush foreground,
            double maxWidth,
            double margins)
        {
            var formattedText = new FormattedText(candidateText, CultureInfo.CurrentUICulture, direction, typeface, fontsize, foreground, new NumberSubstitution(), 1.0);
            return formattedText.Width <= maxWidth - margins;
        }

        public string ReverseString(string str)
        {
            char[] stringChars = str.ToCharArray();
            Array.Reverse(stringChars);
            return new string(stringChars);
        }

        /// <summary>
        /// Each digit builds a two-byte UTF-8 sequence whose second byte is 160 plus the digit's
        /// numeric value, so '3' gives 163. The single decoded char is appended. Every other
        /// character passes through unchanged.
        /// </summary>
        public static string ConvertToEasternArabicNumerals(string input)
        {
            var utF8Decoder = new UTF8Encoding().GetDecoder();
            StringBuilder stringBuilder = new StringBuilder();
            char[] chars = new char[1];
            byte[] target = new byte[2]
            {
                217,
                160
            };
            char[] charArray = input.ToCharArray();
            foreach (char ch in charArray)
            {
                if (char.IsDigit(ch))
                {
                    target[1] = Convert.ToByte(160.0 + char.GetNumericValue(ch));
                    utF8Decoder.GetChars(target, 0, 2, chars, 0);
                    stringBuilder.Append(chars[0]);
                }
                else
                {
                    stringBuilder.Append(ch);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Converts only when the current culture name contains "ar" anywhere. Otherwise the input
        /// is returned as is.
        /// </summary>
        public static string ConvertToEasternArabicNumeralsIfNeeded(string input)
        {
            if (!CultureInfo.CurrentCulture.Name.Contains("ar"))
            {
                return input;
            }

            return ConvertToEasternArabicNumerals(input);
        }
    }
}
