using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace IXVEVO.Omen.Onboarding.Utilities
{
    /// <summary>
    /// Encrypt a string must be used if it contains confidential info
    /// </summary>
    internal static class Hasher
    {
        private const string ENCODED = "";
        private static readonly Lazy<byte[]> s_lazyHashingKey = new Lazy<byte[]>(() =>
        {
            byte[] keyBytes = Encoding.ASCII.GetBytes(Decode());

            if (keyBytes.Length >= 16)
            {
                return keyBytes.Take(16).ToArray();
            }

            byte[] paddedKeyBytes = new byte[16];
            Array.Copy(keyBytes, paddedKeyBytes, keyBytes.Length);
            return paddedKeyBytes;
        });

        /// <summary>
        /// Hashes a string using DPAPI. This limits sensitivity for strings to the local machine and account
        /// </summary>
        /// <param name="unhashedContent">Unhashed string which should be hashed</param>
        /// <returns>Hashed string</returns>
        public static string Hash(string unhashedContent)
        {
            if (string.IsNullOrEmpty(unhashedContent))
            {
                return string.Empty;
            }

            return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(unhashedContent), s_lazyHashingKey.Value, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Unhashes a hashed string using DPAPI. This limits sensitivity for strings to the local machine and account
        /// </summary>
        /// <param name="hashedContent">Hashed string which should be Unhashed</param>
        /// <returns>Unhashed string</returns>
        public static string UnHash(string hashedContent)
        {
            if (string.IsNullOrEmpty(hashedContent))
            {
                return string.Empty;
            }

            byte[] bytes = ProtectedData.Unprotect(Convert.FromBase64String(hashedContent), s_lazyHashingKey.Value, DataProtectionScope.CurrentUser);
            return Encoding.Unicode.GetString(bytes);
        }

        /// <summary>
        /// Converts encoded base64 string to a UTF-8 string.
        /// </summary>
        /// <returns>The decoded string based on the UTF-8 representation of the bits.</returns>
        private static string Decode()
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(ENCODED));
        }
    }
}
