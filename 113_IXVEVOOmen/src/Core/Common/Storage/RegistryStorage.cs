/*
 * Stores values under a root key in HKEY_CURRENT_USER, with the root path fixed by the constructor
 * and KEY_OMEN_ROOT_PATH as the default. Every call opens the root afresh and disposes it, and an
 * empty subKey means the root itself; subkey paths may hold backslashes to reach nested keys. Most
 * methods open the root with CreateSubKey, so even reads and listings create a missing root, while
 * IsExist only opens it. Writes create missing subkeys, but reads, deletes and listings open
 * existing ones only and treat a missing one as empty. SetValue, DeleteValue and DeleteSubKey
 * catch exceptions and return false; the other methods let exceptions propagate.
 */
using System;
using IXVEVO.Omen.Core.Common.Extensions;
using Microsoft.Win32;

namespace IXVEVO.Omen.Core.Common.Storage
{
    public class RegistryStorage : StorageBase
    {
        public const string KEY_OMEN_ROOT_PATH = @"SOFTWARE\IXVEVO\OMEN Ally";
        private readonly string KeyOmenRootPath;
        public RegistryStorage(string key = KEY_OMEN_ROOT_PATH)
        {
            KeyOmenRootPath = key;
        }

        /// <summary>
        /// Creating the root alone counts as success when subKey is empty. Otherwise it returns
        /// whether the nested key could be created or opened, since CreateSubKey also opens a key
        /// that already exists.
        /// </summary>
        public override bool CreateSubKey(string subKey)
        {
            using (var rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath))
            {
                if (rootKey != null)
                {
                    // Root folder has been created.
                    if (string.IsNullOrEmpty(subKey))
                        return true;

                    using (var resultKey = rootKey.CreateSubKey(subKey))
                    {
                        return (resultKey != null);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the value directly under the root.
        /// </summary>
        public override bool SetValue(string key, object value)
        {
            return SetValue(string.Empty, key, value);
        }

        /// <summary>
        /// The registry picks the kind from the value's runtime type, so an int becomes DWord and a
        /// string becomes String. A null value throws inside and yields false.
        /// </summary>
        public override bool SetValue(string subKey, string key, object value)
        {
            try
            {
                using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath))
                {
                    if (rootKey != null)
                    {
                        if (string.IsNullOrEmpty(subKey))
                        {
                            //Write directly to root
                            rootKey.SetValue(key, value);
                            return true;
                        }
                        else
                        {
                            using (RegistryKey subRegKey = rootKey.CreateSubKey(subKey))
                            {
                                if (subRegKey != null)
                                {
                                    subRegKey.SetValue(key, value);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError($@"Exception writing value, {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Works like the three-argument form but with an explicit kind. A value that cannot be
        /// stored as that kind throws and yields false.
        /// </summary>
        public override bool SetValue(string subKey, string key, object value, RegistryValueKind valueKind)
        {
            try
            {
                using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath))
                {
                    if (rootKey != null)
                    {
                        if (string.IsNullOrEmpty(subKey))
                        {
                            //Write directly to root
                            rootKey.SetValue(key, value, valueKind);
                            return true;
                        }
                        else
                        {
                            using (RegistryKey subRegKey = rootKey.CreateSubKey(subKey))
                            {
                                if (subRegKey != null)
                                {
                                    subRegKey.SetValue(key, value, valueKind);
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                this.LogError("exception in setvalue, " + ex.Message);
                return false;
            }
        }

        public override object GetValue(string key)
        {
            return GetValue(string.Empty, key);
        }

        /// <summary>
        /// Returns null for a missing subkey or value without creating the subkey, though the root
        /// is still created if absent.
        /// </summary>
        public override object GetValue(string subKey, string key)
        {
            using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath))
            {
                if (rootKey != null)
                {
                    if (string.IsNullOrEmpty(subKey))
                    {
                        //Read directly from root
                        return rootKey.GetValue(key);
                    }
                    else
                    {
                        using (RegistryKey subRegKey = rootKey.OpenSubKey(subKey, true))
                        {
                            // don't create subkey in here, if it's not existed, just return null
                            return subRegKey?.GetValue(key);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns None when the subkey is missing. A missing value in an existing key makes
        /// RegistryKey.GetValueKind throw, and nothing here catches it.
        /// </summary>
        public override RegistryValueKind GetValueKind(string subKey, string key)
        {
            using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath))
            {
                if (rootKey != null)
                {
                    if (string.IsNullOrEmpty(subKey))
                    {
                        //Read directly from root
                        return rootKey.GetValueKind(key);
                    }
                    else
                    {
                        using (RegistryKey subRegKey = rootKey.OpenSubKey(subKey, true))
                        {
                            subRegKey?.GetValue(key);
                            // don't create subkey in here, if it's not existed, just return None
                            return subRegKey == null ? RegistryValueKind.None : subRegKey.GetValueKind(key);
                        }
                    }
                }
            }
            return RegistryValueKind.None;
        }

        /// <summary>
        /// An empty key returns false without touching the registry.
        /// </summary>
        public override bool DeleteValue(string key)
        {
            return !string.IsNullOrEmpty(key) && DeleteValue(string.Empty, key);
        }

        /// <summary>
        /// Returns true even when nothing was deleted, because the root branch got an empty key or
        /// the subkey is missing. A missing value makes RegistryKey.DeleteValue throw, which turns
        /// into false.
        /// </summary>
        public override bool DeleteValue(string subKey, string key)
        {
            try
            {
                using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath))
                {
                    if (rootKey != null)
                    {
                        if (string.IsNullOrEmpty(subKey))
                        {
                            if (!string.IsNullOrEmpty(key))
                                rootKey.DeleteValue(key);
                        }
                        else
                        {
                            using (RegistryKey subRegKey = rootKey.OpenSubKey(subKey, true))
                            {
                                subRegKey?.DeleteValue(key);
                            }
                        }
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Treats the argument as a child of the root and deletes that whole tree.
        /// </summary>
        public override bool DeleteSubKey(string SubKey)
        {
            return DeleteSubKey(string.Empty, SubKey);
        }

        /// <summary>
        /// Deletes key and everything beneath it under subKey, so ("A", "B") removes root\A\B. An
        /// empty key at the root deletes nothing and returns true, and a missing tree throws inside
        /// and returns false.
        /// </summary>
        public override bool DeleteSubKey(string subKey, string key)
        {
            try
            {
                using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath))
                {
                    if (rootKey != null)
                    {
                        if (string.IsNullOrEmpty(subKey))
                        {
                            if (!string.IsNullOrEmpty(key))
                                rootKey.DeleteSubKeyTree(key);
                        }
                        else
                        {
                            using (RegistryKey subRegKey = rootKey.OpenSubKey(subKey, true))
                            {
                                subRegKey?.DeleteSubKeyTree(key);
                            }
                        }
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public override bool IsExist(string key)
        {
            return IsExist("", key);
        }

        /// <summary>
        /// Opens the root read-only, so it never creates anything and returns false when the root
        /// is missing. An empty key asks whether the key itself exists, so ("A", "") is true as
        /// soon as root\A exists.
        /// </summary>
        public override bool IsExist(string subKey, string key)
        {
            using (RegistryKey rootKey = Registry.CurrentUser.OpenSubKey(KeyOmenRootPath, false))
            {
                if (rootKey != null)
                {
                    if (string.IsNullOrEmpty(subKey))
                    {
                        if (string.IsNullOrEmpty(key))
                            return true;
                        return (rootKey.GetValue(key) != null);
                    }
                    else
                    {
                        using (RegistryKey subRegKey = rootKey.OpenSubKey(subKey, true))
                        {
                            if (subRegKey != null)
                            {
                                if (string.IsNullOrEmpty(key))
                                    return true;
                                return (subRegKey.GetValue(key) != null);
                            }
                        }
                    }
                }
            }
            return false;
        }

        public override string[] GetSubKeyNames()
        {
            return GetSubKeyNames("");
        }

        /// <summary>
        /// Returns an empty array, never null, for a missing subkey, unlike the StorageBase
        /// default; CopySubkey relies on this.
        /// </summary>
        public override string[] GetSubKeyNames(string subKey)
        {
            using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath))
            {
                if (rootKey != null)
                {
                    if (string.IsNullOrEmpty(subKey))
                    {
                        return rootKey.GetSubKeyNames();
                    }
                    else
                    {
                        using (RegistryKey subRegKey = rootKey.OpenSubKey(subKey, true))
                        {
                            return subRegKey == null ? new string[] { } : subRegKey.GetSubKeyNames();
                        }
                    }
                }
            }
            return new string[] { };
        }

        public override string[] GetValueNames()
        {
            return GetValueNames("");
        }

        /// <summary>
        /// Follows the same empty-array rule as GetSubKeyNames.
        /// </summary>
        public override string[] GetValueNames(string SubKey)
        {
            using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath))
            {
                if (rootKey != null)
                {
                    if (string.IsNullOrEmpty(SubKey))
                    {
                        return rootKey.GetValueNames();
                    }
                    else
                    {
                        using (RegistryKey subRegKey = rootKey.OpenSubKey(SubKey, true))
                        {
                            return subRegKey == null ? new string[] { } : subRegKey.GetValueNames();
                        }
                    }
                }
            }
            return new string[] { };
        }
    }
}
