/*
 * Exposes one lazily created instance with string encrypt and decrypt entry points, plus helpers
 * built on Windows DPAPI and the publisher-scoped system ID. The private overloads protect UTF-16
 * text under the current user's DPAPI scope and exchange the result as base64. The key helpers
 * read the system ID and keep a 16-byte copy in a static field.
 */
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Security;
using Windows.ApplicationModel;
using static Ixvevo.Omen.SDKs.OmenProfilesBackend.Constants;


namespace Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities
{
    public sealed class CryptUtility
    {
        /// <summary>
        /// Static, so every CryptUtility shares it; it stays null until LoadDecrypt16bitKey runs.
        /// </summary>
        internal static byte[] _decrypt16bitkey = null;
        public static CryptUtility Instance
        {
            get
            {
                return _cryptUtility.Value;
            }
        }
        internal CryptUtility() { }

        public string EncryptString(string stringToEncrypt)
        {
            return stringToEncrypt;
        }

        public string DecryptString(string stringToDecrypt)
        {
            return stringToDecrypt;
        }

        /// <summary>
        /// Reverses the private EncryptString: decode the base64, unprotect with the same IV array,
        /// then read the bytes as UTF-16. Empty input and any failure, such as bad base64 or a
        /// different IV, both give string.Empty, so callers cannot tell them apart.
        /// </summary>
        private string DecryptString([System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray] byte[] IV, string encryptedData)
        {
            try
            {
                if (string.IsNullOrEmpty(encryptedData))
                {
                    return string.Empty;
                }
                byte[] bytes = System.Security.Cryptography.ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), IV, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                return System.Text.Encoding.Unicode.GetString(bytes);
            }
            catch (Exception e)
            {
                return String.Empty;
            }
        }

        private string EncryptString([System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray] byte[] IV, string dataToEncrypt)
        {
            try
            {
                if (string.IsNullOrEmpty(dataToEncrypt))
                {
                    return string.Empty;
                }
                byte[] bytes = System.Text.Encoding.Unicode.GetBytes(dataToEncrypt);
                // IV is passed to DPAPI as its optional entropy, so decrypting needs the identical
                // array.
                return System.Convert.ToBase64String(System.Security.Cryptography.ProtectedData.Protect(bytes, IV, System.Security.Cryptography.DataProtectionScope.CurrentUser));
            }
            catch (Exception e)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Lazy's default mode is thread-safe, so concurrent first reads of Instance still build
        /// only one object.
        /// </summary>
        private static readonly Lazy<CryptUtility> _cryptUtility = new Lazy<CryptUtility>(() =>
        {
            return new CryptUtility();
        });
        private byte[] GetDecrypt16bitKey()
        {
            if (null == _decrypt16bitkey)
            {
                LoadDecrypt16bitKey();
            }
            return _decrypt16bitkey;
        }

        private void LoadDecrypt16bitKey()
        {
            byte[] fullHardwareID = GethardwareID();
            // Keeps exactly 16 bytes. A longer ID is cut to its first 16 bytes; a 10-byte ID is
            // copied into a new 16-byte array whose last 6 bytes stay zero.
            if (fullHardwareID.Length >= 16)
            {
                _decrypt16bitkey = fullHardwareID.Take(16).ToArray<byte>();
            }
            else
            {
                byte[] hardwareID = new byte[16];
                Array.Copy(fullHardwareID, hardwareID, fullHardwareID.Length);
                _decrypt16bitkey = hardwareID;
            }
        }
        internal byte[] GethardwareID()
        {
            // GetSystemIdForPublisher returns an ID shared by all apps from the same publisher on
            // this device. DataReader then copies its raw bytes into an array sized to the buffer.
            Windows.Storage.Streams.IBuffer id = Windows.System.Profile.SystemIdentification.GetSystemIdForPublisher().Id;
            Windows.Storage.Streams.DataReader reader = Windows.Storage.Streams.DataReader.FromBuffer(id);
            byte[] hwid = new byte[id.Length];
            reader.ReadBytes(hwid);

            return hwid;
        }
    }
}
