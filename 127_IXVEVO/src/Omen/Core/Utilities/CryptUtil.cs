using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Text;

using UnifiedLoginCryptUtil = IXVEVO.UnifiedLogin.OAuth.Utilities.CryptUtil;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Secure-string conversions, hashing, AES and secret-share helpers for the Core callers.
    /// The work is done by the UnifiedLogin CryptUtil; this class keeps the Core name and interface.
    /// </summary>
    public class CryptUtil : ICryptUtil
    {
        private readonly UnifiedLoginCryptUtil _cryptUtil = new UnifiedLoginCryptUtil();

        public static SecureString ConvertStringToSecureString(string stringToConvert)
            => UnifiedLoginCryptUtil.ConvertStringToSecureString(stringToConvert);

        public static string ConvertToUnsecureString(SecureString securePassword)
            => UnifiedLoginCryptUtil.ConvertToUnsecureString(securePassword);

        public static string GetHashSha256(string input)
            => UnifiedLoginCryptUtil.GetHashSha256(input);

        /// <summary>
        /// HMAC-SHA256 of input keyed with key, as lowercase hex.
        /// </summary>
        public static string GetHash256(string input, string key)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                var result = hmac.ComputeHash(Encoding.UTF8.GetBytes(input));
                var sBuilder = new StringBuilder(result.Length * 2);

                foreach (byte bit in result)
                {
                    sBuilder.AppendFormat("{0:x2}", bit);
                }

                return sBuilder.ToString();
            }
        }

        public static byte[] DecryptAes(byte[] cipher, byte[] key, byte[] iv)
            => UnifiedLoginCryptUtil.DecryptAes(cipher, key, iv);

        public static SecureString GetSecret(List<string> shares)
            => UnifiedLoginCryptUtil.GetSecret(shares);

        public string EncryptString(byte[] key, SecureString dataToEncrypt)
            => _cryptUtil.EncryptString(key, dataToEncrypt);

        public string EncryptString(byte[] IV, string dataToEncrypt)
            => _cryptUtil.EncryptString(IV, dataToEncrypt);

        public SecureString DecrptyDataToSecureString(byte[] key, string encryptedString)
            => _cryptUtil.DecrptyDataToSecureString(key, encryptedString);

        public byte[] GetDecrypt16bitKey()
            => _cryptUtil.GetDecrpty16bitKey();

        public string DecryptData(byte[] key, string encryptedData)
            => _cryptUtil.DecryptData(key, encryptedData);

        public byte[] EncryptData(byte[] dataToEncrypt)
            => _cryptUtil.EncryptData(dataToEncrypt);

        public byte[] DecryptData(byte[] dataToDecrypt)
            => _cryptUtil.DecryptData(dataToDecrypt);

        /// <summary>
        /// Protects a string for the current user with the machine key as entropy, as EncryptData
        /// does for bytes; DecryptString reverses it.
        /// </summary>
        public string EncryptString(string dataToEncrypt)
            => _cryptUtil.EncryptString(GetDecrypt16bitKey(), dataToEncrypt);

        public string DecryptString(string encryptedData)
            => _cryptUtil.DecryptData(GetDecrypt16bitKey(), encryptedData);

        /// <summary>
        /// RSA-encrypts the UTF-8 text with the public key (PEM, or base64 SubjectPublicKeyInfo)
        /// and returns base64.
        /// </summary>
        public string RsaEncrypt(string dataToEncrypt, string publicKey)
        {
            using (var rsa = RSA.Create())
            {
                if (publicKey.Contains("-----BEGIN"))
                {
                    rsa.ImportFromPem(publicKey);
                }
                else
                {
                    rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
                }

                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(dataToEncrypt), RSAEncryptionPadding.Pkcs1));
            }
        }
    }
}
