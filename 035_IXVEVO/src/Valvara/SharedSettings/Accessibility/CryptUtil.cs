/*
 * Converts plain strings and char arrays to SecureString and back, and rebuilds a secret from text
 * shares of a secret-sharing scheme. GetSecret does the rebuild in order: it pulls each share out
 * of its string with the regex and parses it, then interpolates the share points at zero. It then
 * unscrambles the resulting number into bytes, decodes them as UTF-8 and wraps the text in a
 * SecureString. The helpers are static and keep no state between calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using Moserware.Algebra;
using Moserware.Numerics;
using Moserware.Security.Cryptography;

namespace IXVEVO.Omen.SharedSettings.Accessibility
{
    public class CryptUtil
    {
        /// <summary>
        /// Matches an optional prefix ending in a dash, made of two hex checksum digits and one hex
        /// share-type digit, then a decimal x, a dash and a hex y; only the matched text is parsed.
        /// </summary>
        private static readonly string CombinSharsRegexPattern = "((?<checksum>([0-9a-fA-F]{2}))(?<shareType>[0-9a-fA-F])-)?(?<x>[0-9]+)-(?<y>[0-9a-fA-F]+)";

        /// <summary>
        ///     Explicit private constructor which prevent class being instantiated.
        /// </summary>
        protected CryptUtil()
        {
        }

        public static SecureString ConvertStringToSecureString(string stringToConvert)
        {
            if (stringToConvert != null)
            {
                return ConvertByteArrayToSecureString(stringToConvert.ToCharArray());
            }

            return null;
        }

        public static SecureString ConvertByteArrayToSecureString(char[] stringToConvert)
        {
            if (stringToConvert != null)
            {
                var tempSecString = new SecureString();

                foreach (var c in stringToConvert)
                {
                    tempSecString.AppendChar(c);
                }

                return tempSecString;
            }

            return null;
        }

        public static string ConvertToUnsecureString(SecureString securePassword)
        {
            // An empty SecureString gives null, not an empty string.
            if (securePassword == null || securePassword.Length <= 0)
            {
                return null;
            }

            var ptr = System.IntPtr.Zero;
            try
            {
                ptr = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                // The unmanaged copy is zeroed and freed here even when PtrToStringUni throws.
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }


        public static SecureString GetSecret(List<string> shares)
        {
            return ConvertStringToSecureString(CombinShars(shares));
        }

        private static string CombinShars(List<string> shares)
        {
            try {
                // Select is lazy, so matching and parsing run while the other overload enumerates
                // the shares, which is still inside this try.
                return CombinShars(shares.Select(share => Regex.Match(share, CombinSharsRegexPattern).Value).Select(SecretShare.Parse));
            }
            catch {
                // Any failure in matching, parsing or combining ends here, so GetSecret returns an
                // empty SecureString instead of throwing.
                return string.Empty;
            }

        }

        private static string CombinShars(IEnumerable<SecretShare> shares)
        {
            // Lagrange interpolation of the share points at x = 0 yields the secret as a single
            // number.
            var secretNumber = LagrangeInterpolator.EvaluateAtZero(shares.Select(s => s.Point)).PolynomialValue;

            // The byte length given to Unscramble comes from the combined number's own byte array.
            var secretNumberBytes = new SsssDiffuser()
                .Unscramble(secretNumber, secretNumber.ToByteArray().Length)
                .ToUnsignedBigEndianBytes();

            return Encoding.UTF8.GetString(secretNumberBytes);
        }
    }
}
