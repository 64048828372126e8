using IXVEVO.UnifiedLogin.Utilities;
using System;
using System.Linq;

namespace IXVEVO.UnifiedLogin.Storage
{
    /// <summary>
    /// Encrypt and Decrypt utility for Data storage file operations
    /// </summary>
    internal class StorageCrypto : IStorageCrypto
    {
        /// <summary>
        /// Loaded once on first use and cached for the life of this instance.
        /// </summary>
        private byte[] _decrypt16bitkey = null;
        private CommonStore _store = new CommonStore();

        public virtual CommonStore Store
        {
            get
            {
                return _store;
            }

            set
            {
                _store = value;
            }
        }

        public StorageCrypto()
        {
        }

        /// <summary>
        /// Decrypt string.
        /// </summary>
        /// <param name="encryptedData">Description of the encrypted data</param>
        /// <returns>Returns the decrypt message if success, empty string if failed</returns>
        public string DecryptString(string encryptedData)
        {
            // The key is loaded before the try block, so any failure while getting the hardware ID
            // reaches the caller instead of being swallowed.
            GetDecrypt16bitKey();

            try
            {
                if (string.IsNullOrEmpty(encryptedData))
                {
                    return string.Empty;
                }
                
                byte[] cipher = System.Convert.FromBase64String(encryptedData);
                // The DPAPI CurrentUser scope plus the machine-derived entropy means only the same
                // user on the same machine can decrypt the data.
                byte[] plain = System.Security.Cryptography.ProtectedData.Unprotect(cipher, _decrypt16bitkey, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                // The encoding must stay UTF-16 (Encoding.Unicode) to match EncryptString.
                return System.Text.Encoding.Unicode.GetString(plain);
            }
            catch (Exception) //NOSONAR
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Encrypt string.
        /// </summary>
        /// <param name="dataToEncrypt">Data to be encrypted</param>
        /// <returns>returns encrypted string if success, empty string if failed</returns>
        public string EncryptString(string dataToEncrypt)
        {
            GetDecrypt16bitKey();

            try
            {
                if (string.IsNullOrEmpty(dataToEncrypt))
                {
                    return string.Empty;
                }

                byte[] plain = System.Text.Encoding.Unicode.GetBytes(dataToEncrypt);
                // The same 16-byte entropy is used here as in DecryptString, so data written by
                // one can be read by the other.
                byte[] cipher = System.Security.Cryptography.ProtectedData.Protect(plain, _decrypt16bitkey, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                return Convert.ToBase64String(cipher);
            }
            catch (Exception) //NOSONAR
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Get decrypt key from hardware ID
        /// </summary>
        /// <returns></returns>
        internal byte[] GetDecrypt16bitKey()
        {
            if (_decrypt16bitkey == null)
            {
                LoadDecrypt16bitKey();
            }

            return _decrypt16bitkey;
        }

        /// <summary>
        /// Load decrypt key from hardware ID
        /// </summary>
        private void LoadDecrypt16bitKey()
        {
            byte[] hardwareID = GethardwareID();
            // The entropy is always exactly 16 bytes: longer IDs are truncated, shorter ones are
            // padded with zeros (e.g. a 10-byte ID plus 6 zero bytes).
            if (hardwareID.Length >= 16)
            {
                _decrypt16bitkey = hardwareID.Take(16).ToArray();
            }
            else
            {
                byte[] on16bitHardware = new byte[16];
                Array.Copy(hardwareID, on16bitHardware, hardwareID.Length);
                _decrypt16bitkey = on16bitHardware;
            }
        }

        /// <summary>
        /// Get hardware ID..
        /// </summary>
        /// <returns></returns>
        private byte[] GethardwareID()
        {
            if (Store.IsDebug)
            {
                return System.Text.Encoding.ASCII.GetBytes("DEBUG_HARDWARE_ID_PLACEHOLDER");  //NOSONAR
            }

            // The publisher-scoped system ID is stable per machine, so encrypted files cannot be
            // read on another device.
            var id = Windows.System.Profile.SystemIdentification.GetSystemIdForPublisher().Id;

            var dataReader = Windows.Storage.Streams.DataReader.FromBuffer(id);
            var hardwareID = new byte[id.Length];
            dataReader.ReadBytes(hardwareID);

            return hardwareID;
        }
    }
}
