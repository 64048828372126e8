using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Encrypts text passed between this program's processes (pipes, shared memory). AES-CBC with
    /// the machine-derived 16-byte key, so every process of any user on this machine can read it;
    /// a random IV is put in front of the cipher text, and the result is Base64.
    /// </summary>
    public class CryptUtilV2
    {
        private const int IV_SIZE = 16;

        private static byte[] _key;

        private static byte[] Key => _key ?? (_key = new CryptUtil().GetDecrypt16bitKey());

        public string EncryptString(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return string.Empty;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cryptoStream = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(plainText);
                        cryptoStream.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public string DecryptString(string encryptedText)
        {
            if (string.IsNullOrEmpty(encryptedText))
            {
                return string.Empty;
            }
            byte[] data = Convert.FromBase64String(encryptedText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                byte[] iv = new byte[IV_SIZE];
                Array.Copy(data, iv, IV_SIZE);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, IV_SIZE, data.Length - IV_SIZE);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
