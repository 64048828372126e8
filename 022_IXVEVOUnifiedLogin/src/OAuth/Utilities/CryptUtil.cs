/*
 * Groups the crypto helpers used by the login code: SecureString conversion, lowercase hex
 * SHA-256, AES-CBC on byte arrays, Windows DPAPI protection for the current user, and rebuilding a
 * secret string from threshold shares. The byte-array EncryptData and DecryptData pass a 16-byte
 * entropy value that GetDecrpty16bitKey builds once from the machine's publisher system ID. That
 * value is cached in a static field shared by every instance. The string DPAPI methods take their
 * entropy from the caller, and move text as UTF-16 bytes wrapped in base64. GetSecret parses share
 * strings, interpolates the secret at zero, unscrambles it and decodes it as UTF-8.
 */
namespace IXVEVO.UnifiedLogin.OAuth.Utilities
{
    using IXVEVO.UnifiedLogin.Utilities;
    using Moserware.Algebra;
    using Moserware.Numerics;
    using Moserware.Security.Cryptography;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Numerics;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using Windows.Storage.Streams;
    using Windows.System.Profile;

    public class CryptUtil : ICryptUtil
    {
        /// <summary>
        /// The optional prefix is two hex checksum digits, one hex share-type digit and a dash;
        /// after it come a decimal x, a dash and a hex y. "ab1-3-ff" matches with checksum ab, type
        /// 1, x 3 and y ff, and "5-1a2b" matches without the prefix.
        /// </summary>
        private static readonly string CombinSharsRegexPattern = "((?<checksum>([0-9a-fA-F]{2}))(?<shareType>[0-9a-fA-F])-)?(?<x>[0-9]+)-(?<y>[0-9a-fA-F]+)";

        /// <summary>
        /// Null gives null, and an empty string gives an empty SecureString.
        /// </summary>
        public static SecureString ConvertStringToSecureString(string stringToConvert)
        {
            if(stringToConvert != null)
            {
                return ConvertByteArrayToSecureString(stringToConvert.ToCharArray());
            }
            return null;
        }
        public static SecureString ConvertByteArrayToSecureString(Char[] stringToConvert)
        {
            if(stringToConvert != null)
            {
                SecureString result = new SecureString();
                
                // Characters are appended one by one, and the result is not made read-only here.
                foreach(Char character in stringToConvert) {
                    result.AppendChar(character);
                }
                return result;
            }
            return null;
        }

        public static string ConvertToUnsecureString(SecureString securePassword)
        {
            // Both null and a zero-length SecureString give null, not an empty string.
            if (securePassword == null || securePassword.Length <= 0)
            {
                return null;
            }

            IntPtr unmanagedString = IntPtr.Zero;

            try
            {
                // The secret is copied into an unmanaged UTF-16 buffer to build the managed
                // string, and the finally block zeroes and frees that buffer even if the copy
                // throws.
                unmanagedString = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }

        } 

        /// <summary>
        /// Hashes the UTF-8 bytes, then writes each byte as two lowercase hex digits, so the result
        /// is always 64 characters. A null input throws from Encoding.GetBytes.
        /// </summary>
        public static string GetHashSha256(string input)
        {
            var data = Encoding.UTF8.GetBytes(input);
            var shaM = new SHA256Managed();
            var result = shaM.ComputeHash(data);
            var sBuilder = new StringBuilder(result.Length * 2);

            foreach(byte bit in result)
            {
                sBuilder.AppendFormat("{0:x2}",bit);
            }

            return sBuilder.ToString();
        }

        /// <summary>
        /// encrypt string, output is a base64 string
        /// </summary>
        /// <param name="key"></param>
        /// <param name="dataToEncrypt"></param>
        /// <returns></returns>
        public string EncryptString(byte[] key, SecureString dataToEncrypt)
        {
            // The key is passed on as the DPAPI entropy. A null or empty SecureString becomes null
            // here, and the string overload then returns an empty string.
            return EncryptString(key, ConvertToUnsecureString(dataToEncrypt));
        }
        /// <summary>
        /// decrypty string, convert to securestring
        /// </summary>
        /// <param name="key"></param>
        /// <param name="encryptedString"></param>
        /// <returns></returns>
        public SecureString DecrptyDataToSecureString(byte[] key, string encryptedString)
        {
            // A failed or empty decryption comes back as an empty SecureString, not null, so
            // callers cannot tell a failure from an empty value.
            string decryptedValue = DecryptData(key, encryptedString);
            if (string.IsNullOrEmpty(decryptedValue))
            {
                return new SecureString();
            }
            return ConvertStringToSecureString(decryptedValue);

        }

        /// <summary>
        /// AES-CBC encryption; a null IV is replaced by a zero IV.
        /// </summary>
        public static byte[] EncryptAes(byte[] plain, byte[] key, byte[] iv)
        {
            byte[] cipher;

            using (var aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.BlockSize = 128;
                aes.Mode = CipherMode.CBC;
                aes.Key = key;
                if (iv == null)
                {
                    // A null IV becomes 128 / 8 = 16 zero bytes, one AES block.
                    iv = new byte[aes.BlockSize / 8];
                    Array.Clear(iv, 0, iv.Length);
                }
                aes.IV = iv;

                var transform = aes.CreateEncryptor(aes.Key, aes.IV);

                using (var cipherStream = new MemoryStream())
                {
                    // Closing the CryptoStream writes the last padded block; with the default
                    // PKCS7 padding, 20 plain bytes give 32 cipher bytes, and 16 give 32 as well.
                    using (var cryptoStream = new CryptoStream(cipherStream, transform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plain, 0, plain.Length);
                        cryptoStream.Close();
                    }
                    // MemoryStream.ToArray still works after the CryptoStream has closed the
                    // stream under it.
                    cipher = cipherStream.ToArray();
                }
            }

            return cipher;
        }

        /// <summary>
        /// AES-CBC decryption; a null IV is replaced by a zero IV.
        /// </summary>
        public static byte[] DecryptAes(byte[] cipher, byte[] key, byte[] iv)
        {
            byte[] plain;

            using (var aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.BlockSize = 128;
                aes.Mode = CipherMode.CBC;
                aes.Key = key;
                if (iv == null)
                {
                    iv = new byte[aes.BlockSize / 8];
                    Array.Clear(iv, 0, iv.Length);
                }
                aes.IV = iv;
                var transform = aes.CreateDecryptor(aes.Key, aes.IV);

                using (var plainStream = new MemoryStream())
                {
                    // The padding is checked and stripped when the stream closes, so a wrong key
                    // or IV usually throws CryptographicException at Close, and nothing here
                    // catches it.
                    using (var cryptoStream = new CryptoStream(plainStream, transform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(cipher, 0, cipher.Length);
                        cryptoStream.Close();
                    }
                    plain = plainStream.ToArray();
                }
            }

            return plain;
        }

        /// <summary>
        /// Protects a string for the current user, output is a base64 string
        /// </summary>
        /// <param name="dataToEncrypt"></param>
        /// <returns></returns>
        public string EncryptString(byte[] IV, string dataToEncrypt)
        {
            // Null or empty text gives an empty string without calling DPAPI.
            if (string.IsNullOrEmpty(dataToEncrypt))
            {
                return string.Empty;
            }
            var byteDataToEncrypt = Encoding.Unicode.GetBytes(dataToEncrypt);
            // The IV argument is used as DPAPI optional entropy, so decryption needs the same
            // bytes and the same Windows user.
            var encryptedData = ProtectedData.Protect(byteDataToEncrypt, IV, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encryptedData);
        }
        /// <summary>
        /// returns string
        /// </summary>
        /// <param name="encryptedData"></param>
        /// <returns></returns>
        public string DecryptData(byte[] key, string encryptedData)
        {
            // Any failure, such as bad base64, other entropy or another user, gives an empty
            // string, the same result as empty input.
            try
            {
                if (string.IsNullOrEmpty(encryptedData))
                {
                    return string.Empty;
                }
                var decryptData = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), key, DataProtectionScope.CurrentUser);
                return Encoding.Unicode.GetString(decryptData);
            }
            catch (Exception exe)
            {
                return string.Empty;
            }

        }
        /// <summary>
        /// Encrypt a byte array
        /// </summary>
        public byte[] EncryptData(byte[] dataToEncrypt)
        {
            try
            {
                // The entropy is the cached hardware-derived key, so the data decrypts only on
                // this machine for this user; any exception gives an empty array.
                var protection_scope_key_array = GetDecrpty16bitKey();
                return ProtectedData.Protect(dataToEncrypt, protection_scope_key_array, DataProtectionScope.CurrentUser);
            }
            catch (Exception exe)
            {
                return new byte[0];
            }

        }
        /// <summary>
        /// Data to decrypt
        /// </summary>
        /// <param name="dataToDecrpyt"></param>
        /// <returns></returns>
        public byte[] DecryptData(byte[] dataToDecrpyt)
        {
            try
            {
                // Uses the same cached entropy as EncryptData; any exception gives an empty array.
                var protection_scope_key_array = GetDecrpty16bitKey();
                return ProtectedData.Unprotect(dataToDecrpyt, protection_scope_key_array, DataProtectionScope.CurrentUser);
            }
            catch (Exception exe)
            {
                return new byte[0];
            }
        }

        /// <summary>
        /// Static, so one value serves every instance for the life of the process; it is filled on
        /// first use and can be changed by code in the same assembly.
        /// </summary>
        internal static byte[] _decrypt16bitkey = null;
        public byte[] GetDecrpty16bitKey()
        {
            if (_decrypt16bitkey == null)
            {
                LoadDecrpty16bitKey();
            }
            return _decrypt16bitkey;
        }

        /// <summary>
        /// Take the first 16 bytes from the HardwareID
        /// </summary>
        private void LoadDecrpty16bitKey()
        {
            // The key is always 16 bytes. A longer ID keeps its first 16 bytes, and a 10-byte ID
            // is copied into a 16-byte array, leaving the last 6 bytes zero.
            var id = GethardwareId();
            if (id.Length >= 16)
            {
                _decrypt16bitkey = id.Take(16).ToArray();
            }
            else
            {
                var key = new byte[16];
                Array.Copy(id, key, id.Length);
                _decrypt16bitkey = key;
            }
        }
        /// <summary>
        /// Gets the security ID for this machine.
        /// This value is used for dynamic encryption/decryption and shouldn't be stored anywhere.
        /// </summary>
        /// <returns></returns>
        internal virtual byte[] GethardwareId()
        {
            var commStore = new CommonStore();
            // In debug mode, the bytes of a fixed ASCII string are used in place of the system ID.
            if (commStore.IsDebug) 
                return Encoding.ASCII.GetBytes("DEBUG_HARDWARE_ID_PLACEHOLDER");
            
            var pubID = SystemIdentification.GetSystemIdForPublisher();

            var key = pubID.Id;

            // The ID comes as a WinRT IBuffer, so a DataReader copies exactly key.Length bytes
            // into a managed array.
            DataReader dataReader = DataReader.FromBuffer(key);

            byte[] ByteArray = new byte[key.Length];

            dataReader.ReadBytes(ByteArray);

            return ByteArray;
        }
                   
        public static SecureString GetSecret(List<string> shares)
        {    
            // If combining fails, the empty string becomes an empty SecureString, not null.
            return ConvertStringToSecureString(CombinShars(shares));
        }

        private static string CombinShars(List<string> shares)
        {
            try
            {
                // Each share string is reduced to its first regex match, or an empty string if
                // none matches, and then parsed. The LINQ query is lazy, so parsing runs inside
                // the inner call; any parse or interpolation error is still caught here.
                return (CombinShars(from share in from share in shares
                                                  select Regex.Match(share, CombinSharsRegexPattern).Value
                                    select SecretShare.Parse(share)));
            }
            catch {

                return string.Empty;
            }
        }

        private static string CombinShars(IEnumerable<SecretShare> shares)
        {
            // Lagrange interpolation of the share points at x = 0 gives the polynomial's constant
            // term, which holds the scrambled secret.
            BigInteger s = LagrangeInterpolator.EvaluateAtZero(from share in shares select share.Point).PolynomialValue;
            // The value is unscrambled over its own two's-complement byte length, then turned into
            // unsigned big-endian bytes and decoded as UTF-8.
            byte[] data = ((Diffuser)(new SsssDiffuser())).Unscramble(s, s.ToByteArray().Length).ToUnsignedBigEndianBytes();
            return Encoding.UTF8.GetString(data);
        }
    }
    
}
