/*
 * Encrypts strings with AES in CBC mode with PKCS7 padding and returns Base64 text, and Decrypt
 * reverses the steps; both use one key built lazily from this device's publisher-scoped system ID,
 * so text decrypts only where that ID is the same.
 */
using System;
using System.Security.Cryptography;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;
using Windows.System.Profile;

namespace IXVEVO.Omen.Cryptography
{
    public class CryptUtility
    {
        private static readonly String ALG_NAME = SymmetricAlgorithmNames.AesCbcPkcs7;
        /// <summary>
        /// Encrypt and Decrypt must share this encoding, or the decrypted bytes turn into the wrong
        /// characters.
        /// </summary>
        private static readonly BinaryStringEncoding ENCODING = BinaryStringEncoding.Utf16BE;

        /// <summary>
        /// Built on the first GetKey call and kept for all later calls.
        /// </summary>
        private static CryptographicKey key = null;

        public static String Encrypt(String msgToEncrypt)
        {
            IBuffer buffSrc = CryptographicBuffer.ConvertStringToBinary(msgToEncrypt, ENCODING);
            IBuffer buffEncrypt = CryptographicEngine.Encrypt(GetKey(),buffSrc,null);
            String rs = CryptographicBuffer.EncodeToBase64String(buffEncrypt);
            return rs;
        }

        public static String Decrypt(String msgToDecrypt)
        {
            IBuffer buffSrc = CryptographicBuffer.DecodeFromBase64String(msgToDecrypt);
            IBuffer buffDecrypt = CryptographicEngine.Decrypt(GetKey(), buffSrc, null);
            String rs = CryptographicBuffer.ConvertBinaryToString(ENCODING, buffDecrypt);
            return rs;
        }

        private static CryptographicKey GetKey()
        {
            // No lock guards this check, so concurrent first calls may each build a key, all from
            // the same ID.
            if (key == null)
            {
                SymmetricKeyAlgorithmProvider objAlg = SymmetricKeyAlgorithmProvider.OpenAlgorithm(ALG_NAME);
                SystemIdentificationInfo info = SystemIdentification.GetSystemIdForPublisher();
                key = objAlg.CreateSymmetricKey(info.Id);
            }
            return key;
        }
    }
}
