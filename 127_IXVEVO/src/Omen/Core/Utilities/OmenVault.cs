/*
 * Stores and reads per-user account values, each chosen by a VaultKeys member, as encrypted
 * strings in an IOCCCommonStore. Writes encrypt the value with the key from GetDecrypt16bitKey and
 * assign it to the store property that matches the member. Reads take that property and decrypt it
 * back into a SecureString. The migration methods move older Windows PasswordVault entries into
 * the store and delete each vault entry once it has moved; those entries sit under one resource,
 * with the enum member name as the user name. Failures inside the store paths are caught and come
 * back as null or false rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Windows.Security.Credentials;

namespace IXVEVO.Omen.Core.Utilities
{
    public class OmenVault
    {
        /// <summary>
        /// During migration, member names double as PasswordVault user names through
        /// key.ToString(), so renaming a member stops its old vault entry from being found; reads
        /// and writes map each member to one store property.
        /// </summary>
        public enum VaultKeys
        {
            IsenUserID,
            IsenToken,
            IsenRefreshToken,
            IsenUserName,
            IsenFirstName,
            IsenAliasName,
            IsenIdentityProvider,
            IsenGamerHandle,
            AvatarName,
            AvatarId
        };

        /// <summary>
        /// Resource under which the old vault entries are grouped and looked up during migration.
        /// </summary>
        private static readonly string ResourceName = "OMENCC";

        /// <summary>
        /// Serializes GetFromVault calls only; the write path and the first-name path do not take
        /// it.
        /// </summary>
        private static readonly object _vaultLock = new object();

        /// <summary>
        /// Reads the first name through the store's own getter, not through the VaultKeys switch,
        /// and decrypts it with the same key as the other values; it takes no lock and has no
        /// try/catch, so exceptions reach the caller.
        /// </summary>
        public static SecureString GetFirstNameFromVault()
        {
            OCCCommonStore occCommonStore = new OCCCommonStore();
            CryptUtil crypt = new CryptUtil();
            string fName = occCommonStore.GetFirstNameFromStore();
            byte[] key = crypt.GetDecrypt16bitKey();
            return crypt.DecrptyDataToSecureString(key, fName);
        }

        /// <summary>
        /// Returns the decrypted value for the key, or null when the key has no mapping or when
        /// reading or decrypting throws.
        /// </summary>
        public static SecureString GetFromVault(VaultKeys key)
        {
            lock (_vaultLock)
            {
                var cryptUtil = new CryptUtil();
                var occCommonStore = new OCCCommonStore();
                return GetCredentialFromVaultV2(key, cryptUtil, occCommonStore);
            }
        }

        /// <summary>
        /// Turns the plain string into a SecureString and encrypts it into the store; returns false
        /// if any step throws or the key is unmapped.
        /// </summary>
        public static bool PutInVault(VaultKeys key, string value)
        {
            var cryptUtil = new CryptUtil();
            var occCommonStore = new OCCCommonStore();
            return PutCredentialInVault(key, cryptUtil, occCommonStore, CryptUtil.ConvertStringToSecureString(value));
        }

        /// <summary>
        /// Returns an empty PasswordCredential, whose Resource is empty, when the vault has nothing
        /// for the resource, since FindAllByResource throws in that case. With a single entry it is
        /// taken when its user name matches; with several, the one whose user name matches is chosen.
        /// </summary>
        private static PasswordCredential GetCredentialFromVault(string resourceName, string defaultUserName)
        {
            var credentialObj = new PasswordCredential();
            IReadOnlyCollection<PasswordCredential> vaultList;
            var vault = new PasswordVault();
            try
            {
                vaultList = vault.FindAllByResource(resourceName);
            }
            catch (Exception vaultException)
            {
                return credentialObj;
            }
            // Example: a single entry named IsenToken matches defaultUserName "isentoken"
            // case-insensitively and is used as found, with no Retrieve call.
            if (vaultList.Count == 1 && string.Equals(vaultList.First().UserName, defaultUserName, StringComparison.OrdinalIgnoreCase))
            {
                credentialObj = vaultList.FirstOrDefault();
            }
            else if (vaultList.Count > 0)
            {
                try
                {
                    // Also reached when the only entry's name differs; if Retrieve throws because
                    // no entry has that user name, the empty credential is kept.
                    credentialObj = vault.Retrieve(resourceName, defaultUserName);
                }
                catch (Exception vaultException)
                {
                }
            }
            return credentialObj;
        }

        internal static SecureString GetCredentialFromVaultV2(VaultKeys vaultKeys, ICryptUtil cryptUtil, IOCCCommonStore store)
        {
            try
            {
                string data;
                switch (vaultKeys)
                {
                    case VaultKeys.IsenToken:
                        data = store.AccessToken;
                        break;
                    case VaultKeys.IsenRefreshToken:
                        data = store.RefreshToken;
                        break;
                    case VaultKeys.IsenUserID:
                        data = store.UserId;
                        break;
                    case VaultKeys.IsenUserName:
                        data = store.UserName;
                        break;
                    case VaultKeys.IsenFirstName:
                        data = store.FirstName;
                        break;
                    case VaultKeys.IsenAliasName:
                        data = store.AliasName;
                        break;
                    case VaultKeys.IsenIdentityProvider:
                        data = store.IdentityProvider;
                        break;
                    case VaultKeys.IsenGamerHandle:
                        data = store.GamerHandle;
                        break;
                    case VaultKeys.AvatarId:
                        data = store.AvatarId;
                        break;
                    case VaultKeys.AvatarName:
                        data = store.AvatarName;
                        break;
                    default:
                        return null;
                }
                // PutCredentialInVault gets its key from the same call, so a value written there
                // decrypts here.
                var key = cryptUtil.GetDecrypt16bitKey();
                return cryptUtil.DecrptyDataToSecureString(key, data);
            }
            catch (Exception e)
            {
            }
            return null;
        }

        /// <summary>
        /// Encryption runs before the switch, so a key outside the switch is still encrypted but
        /// nothing is written and false is returned; a throw anywhere also gives false.
        /// </summary>
        internal static bool PutCredentialInVault(VaultKeys vaultKeys, ICryptUtil cryptUtil, IOCCCommonStore store, SecureString value)
        {
            try
            {
                var key = cryptUtil.GetDecrypt16bitKey();
                var data = cryptUtil.EncryptString(key, value);
                switch (vaultKeys)
                {
                    case VaultKeys.IsenToken:
                        store.AccessToken = data;
                        break;
                    case VaultKeys.IsenRefreshToken:
                        store.RefreshToken = data;
                        break;
                    case VaultKeys.IsenUserID:
                        store.UserId = data;
                        break;
                    case VaultKeys.IsenUserName:
                        store.UserName = data;
                        break;
                    case VaultKeys.IsenFirstName:
                        store.FirstName = data;
                        break;
                    case VaultKeys.IsenAliasName:
                        store.AliasName = data;
                        break;
                    case VaultKeys.IsenIdentityProvider:
                        store.IdentityProvider = data;
                        break;
                    case VaultKeys.IsenGamerHandle:
                        store.GamerHandle = data;
                        break;
                    case VaultKeys.AvatarId:
                        store.AvatarId = data;
                        break;
                    case VaultKeys.AvatarName:
                        store.AvatarName = data;
                        break;
                    default:
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        private static void RemoveFromVault(PasswordCredential pc)
        {
            var vault = new PasswordVault();
            vault.Remove(pc);
        }

        /// <summary>
        /// Does nothing unless the store's migration flag is set. Each element's ToString must
        /// parse as a VaultKeys name, and an element that fails to parse or fails to migrate marks
        /// the whole run unsuccessful.
        /// </summary>
        internal bool MigrateCredentialsHelper(Array vaultkeys, ICryptUtil cryptUtil, IOCCCommonStore store)
        {
            bool successful = true;

            if (store.ShouldMigrateCredentials)
            {
                foreach (var vKey in vaultkeys)
                {
                    var itemToggle = false;
                    if (Enum.TryParse(vKey.ToString(), out VaultKeys key))
                    {
                        itemToggle = MigrateSingleCredentials(key, cryptUtil, store);
                    }

                    if (!itemToggle)
                    {
                        successful = itemToggle;
                    }
                }

                // The flag is cleared only when every element migrated, so one missing or failed
                // entry leaves it set.
                if (successful)
                {
                    store.ShouldMigrateCredentials = false;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the vault entry whose user name is the key's name, copies its password into the
        /// store and removes the vault entry; the result is false when the entry is missing, has no
        /// password, or the store write fails.
        /// </summary>
        internal virtual bool MigrateSingleCredentials(VaultKeys key, ICryptUtil cryptUtil, IOCCCommonStore store)
        {
            bool successful = true;
            var credObj = GetCredentialFromVaultHelper(ResourceName, key.ToString());

            // Only a real vault entry has a non-empty Resource; the empty placeholder skips
            // RetrievePassword, has no password and so counts as failed below.
            if (!string.IsNullOrEmpty(credObj.Resource))
            {
                credObj.RetrievePassword();
            }

            var data = credObj.Password;

            if (!string.IsNullOrEmpty(data))
            {
                // For the refresh token the vault entry is removed even when the store write
                // fails, and the result stays true.
                if (PutCredentialInVaultHelper(key, cryptUtil, store, CryptUtil.ConvertStringToSecureString(data)) || key == VaultKeys.IsenRefreshToken)
                {
                    RemoveFromVaultHelper(credObj);
                }
                else
                {
                    successful = false;
                }
            }
            else
            {
                successful = false;
            }

            return successful;
        }

        /// <summary>
        /// These virtual wrappers let a derived class replace the vault read, the store write and
        /// the vault removal used by MigrateSingleCredentials.
        /// </summary>
        internal virtual PasswordCredential GetCredentialFromVaultHelper(string resourceName, string defaultUserName)
        {
            return GetCredentialFromVault(resourceName, defaultUserName);
        }

        internal virtual bool PutCredentialInVaultHelper(VaultKeys vaultKeys, ICryptUtil cryptUtil, IOCCCommonStore store, SecureString value)
        {
            return PutCredentialInVault(vaultKeys, cryptUtil, store, value);
        }

        internal virtual void RemoveFromVaultHelper(PasswordCredential pc)
        {
            RemoveFromVault(pc);
        }
    }
}
