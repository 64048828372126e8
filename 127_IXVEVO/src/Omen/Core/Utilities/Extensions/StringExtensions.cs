using System;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.Core.Utilities.Extensions
{
	/// <summary>
	/// Extensions for <see cref="String"/> class.
	/// </summary>
	public static class StringExtensions
    {
        /// <summary>
        /// Wrapper that checks opposite of <see cref="String.IsNullOrEmpty(string)"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Wrapper that checks opposite of <see cref="string.IsNullOrWhiteSpace(string)"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNotNullOrWhiteSpace(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Wrapper of <see cref="String.IsNullOrEmpty(string)"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Wrapper of <see cref="string.IsNullOrWhiteSpace(string)"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Truncates a string to a specified number of characters. If the string is less than or equal to <param name="truncateLength"></param>, the entire string is returned unmodified.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="truncateLength"></param>
        /// <returns></returns>
        public static string Truncate(this string value, int truncateLength)
        {
            // Null or empty input is returned unchanged; a negative length throws from Substring.
            return !value.IsNullOrEmpty() && value.Length > truncateLength
                ? value.Substring(0, truncateLength)
                : value;
        }

        /// <summary>
        /// Source: https://stackoverflow.com/questions/444798/case-insensitive-containsstring
        /// </summary>
        /// <param name="source"></param>
        /// <param name="comp"></param>
        /// <returns></returns>
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            // Returns false for a null source; a null toCheck throws.
            return source?.IndexOf(toCheck, comp) >= 0;
        }

        /// <summary>
        /// Truncates a string to a specified number of characters.  Additionally add "..." if the value is larger than the maxChars.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="maxChars"></param>
        /// <returns></returns>
        public static string TruncateWithEllipsis(this string value, int maxChars)
        {
            // The result can be up to maxChars + 3 characters long; null input throws.
            return value.Length > maxChars ? value.Substring(0, maxChars) + "..." : value;
        }

        /// <summary>
        /// Remove special symbols like tm, registration marks...
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string RemoveSpecialSymbols(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return System.Text.RegularExpressions.Regex.Replace(value, @"\u00AE|\u00a9|\u2122", string.Empty);
        }

        /// <summary>
        /// Remove special characters, except:
        ///     - Normal characters
        ///     - Chinese characters
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string RemoveSpecialCharacters(this string value)
        {
            return System.Text.RegularExpressions.Regex.Replace(value, "([\uD840-\uD868][\uDC00-\uDFFF]|\uD869[\uDC00-\uDEDF])|[^a-zA-Z0-9 \u4E00-\u9FFF\u3400-\u4DBF]", "$1");
        }
    }
}
