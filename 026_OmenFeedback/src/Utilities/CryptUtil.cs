/*
 * Converts strings to and from SecureString and rebuilds a secret from Shamir-style secret shares.
 * GetSecret takes each share's text with a regex and parses it with the Moserware secret-splitting
 * library. It then interpolates the polynomial at zero, unscrambles the result with the SSSS
 * diffuser and decodes the bytes as UTF-8 into a SecureString.
 */
using Moserware.Algebra;
using Moserware.Numerics;
using Moserware.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace OmenFeedback.Utilities
{
    public class CryptUtil
    {
        /// <summary>
        /// Matches an optional prefix (two hex checksum digits, one hex share-type digit and a
        /// dash), then a decimal x, a dash and a hex y; only the matched substring is passed on, so
        /// any text around a share is dropped.
        /// </summary>
        private static readonly string CombinSharsRegexPattern = @"((?<checksum>([0-9a-fA-F]{2}))(?<shareType>[0-9a-fA-F])-)?(?<x>[0-9]+)-(?<y>[0-9a-fA-F]+)";

        public static SecureString ConvertStringToSecureString(string stringToConvert)
        {
            // Null in gives null out; an empty string gives an empty SecureString.
            return stringToConvert != null ? ConvertByteArrayToSecureString(stringToConvert.ToCharArray()) : null;
        }

        public static SecureString ConvertByteArrayToSecureString(char[] stringToConvert)
        {
            if (stringToConvert != null)
            {
                SecureString password = new SecureString();
                foreach (char c in stringToConvert)
                    password.AppendChar(c);
                return password;
            }
            return null;
        }

        public static string ConvertToUnsecureString(SecureString securePassword)
        {
            // Null and empty secure strings both yield null, never an empty string.
            if (securePassword == null || securePassword.Length <= 0)
                return null;

            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                // Runs even when the conversion fails, and zeroes the unmanaged copy of the
                // characters before freeing it.
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }

        }

        public static SecureString GetSecret(List<string> shares)
        {
            // Because CombinShars returns an empty string on any failure, a bad share list yields
            // an empty SecureString, not null or an exception.
            return ConvertStringToSecureString(CombinShars(shares));
        }

        private static string CombinShars(List<string> shares)
        {
            try
            {
                return
                    CombinShars(
                        shares
                        .Select(share => Regex.Match(share, CombinSharsRegexPattern).Value)
                        .Select(SecretShare.Parse)
                        );
            }
            catch
            {
                // Any exception from matching, parsing or combining is swallowed here.
                return string.Empty;
            }
        }

        // Moserware Secret Splitter
        private static string CombinShars(IEnumerable<SecretShare> shares)
        {
            // Assumes you've already combined the shares (which should look like "17-19F6102334056F398E")
            BigInteger combinedPoint =
                LagrangeInterpolator.EvaluateAtZero(shares.Select(s => s.Point)).PolynomialValue;

            // If you used the SSSDiffuser for additional safety, call Unscramble
            Diffuser diffuser = new SsssDiffuser();
            // The combined point's own byte length is the length passed to Unscramble.
            byte[] secretKeyBytes =
                diffuser.Unscramble(combinedPoint, combinedPoint.ToByteArray().Length).ToUnsignedBigEndianBytes();

            // At this point, you can use the secret key
            return Encoding.UTF8.GetString(secretKeyBytes);
        }

    }
}
