/*
 * Wraps access to HKEY_CURRENT_USER beneath one root path chosen at construction; each call opens
 * the root afresh and disposes it. Each method takes an optional subKey relative to that root:
 * null or empty means the root itself, and a backslash-separated value addresses nested keys. Most
 * methods open the root with CreateSubKey, so even reads create the root when it is missing;
 * IsExist only opens it. SetValue and the delete methods turn exceptions into a false result,
 * while CreateSubKey, the reads and the enumerations let registry exceptions propagate.
 */
using Microsoft.Win32;
using System;

namespace Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities
{
    public class RegistryStorage
    {
        /// <summary>
        /// The default root, relative to HKEY_CURRENT_USER; the constructor accepts a different
        /// path.
        /// </summary>
        public const string KEY_OMEN_ROOT_PATH = @"SOFTWARE\HP\OMEN Ally";
        readonly string KeyOmenRootPath;

        public RegistryStorage(string key = KEY_OMEN_ROOT_PATH)
        {
            KeyOmenRootPath = key;
        }

        /// <summary>
        /// Creates the root and, if given, subKey beneath it, including any intermediate keys of a
        /// nested path. An empty subKey only makes sure the root exists.
        /// </summary>
        public bool CreateSubKey(string subKey)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
            {
                if (key != null)
                {
                    if (string.IsNullOrEmpty(subKey))
                    {
                        return true;
                    }
                    using (RegistryKey subkey = key.CreateSubKey(subKey, true))
                    {
                        return subkey != null;
                    }
                }
            }
            return false;
        }

        public bool SetValue(string key, object value)
        {
            // An empty subKey sends the write to the root key itself.
            return SetValue("", key, value);
        }

        /// <summary>
        /// RegistryKey.SetValue infers the kind from the runtime type, so an int becomes DWord and
        /// a string becomes String. A missing subkey is created first, and any exception, such as
        /// access denied, becomes false.
        /// </summary>
        public bool SetValue(string subKey, string key, object value)
        {
            try
            {
                using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
                {
                    if (rootKey != null)
                    {
                        if (string.IsNullOrEmpty(subKey))
                        {
                            rootKey.SetValue(key, value);
                            return true;
                        }
                        using (RegistryKey targetKey = rootKey.CreateSubKey(subKey, true))
                        {
                            if (targetKey != null)
                            {
                                targetKey.SetValue(key, value);
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Like the overload above but forces valueKind. A value that cannot be stored as that kind
        /// throws inside the try and yields false.
        /// </summary>
        public bool SetValue(string subKey, string key, object value, RegistryValueKind valueKind)
        {
            try
            {
                using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
                {
                    if (rootKey != null)
                    {
                        if (string.IsNullOrEmpty(subKey))
                        {
                            rootKey.SetValue(key, value, valueKind);
                            return true;
                        }
                        using (RegistryKey targetKey = rootKey.CreateSubKey(subKey, true))
                        {
                            if (targetKey != null)
                            {
                                targetKey.SetValue(key, value, valueKind);
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public object GetValue(string key)
        {
            return GetValue("", key);
        }

        /// <summary>
        /// The subkey is only opened, not created, so a missing subkey or a missing value gives
        /// null, while the root is still created if absent.
        /// </summary>
        public object GetValue(string subKey, string key)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
            {
                if (rk != null)
                {
                    if (string.IsNullOrEmpty(subKey))
                    {
                        return rk.GetValue(key);
                    }
                    using (RegistryKey sk = rk.OpenSubKey(subKey, true))
                    {
                        return sk == null ? null : sk.GetValue(key);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// RegistryKey.GetValueKind throws for a value name that does not exist, and nothing here
        /// catches it. None comes back only when the subkey itself is missing.
        /// </summary>
        public RegistryValueKind GetValueKind(string subKey, string key)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
            {
                if (rk != null)
                {
                    if (string.IsNullOrEmpty(subKey))
                    {
                        return rk.GetValueKind(key);
                    }

                    using (RegistryKey sk = rk.OpenSubKey(subKey, true))
                    {
                        return sk == null ? RegistryValueKind.None : sk.GetValueKind(key);
                    }
                }
            }
            return RegistryValueKind.None;
        }

        public bool DeleteValue(string key)
        {
            // An empty key returns false without touching the registry, whereas the two-argument
            // overload with both parts empty returns true.
            return !string.IsNullOrEmpty(key) && DeleteValue("", key);
        }

        /// <summary>
        /// Passing true to DeleteValue makes a missing value throw, and the catch turns that into
        /// false. A missing subkey is skipped and still reports true, as does a root that cannot be
        /// opened.
        /// </summary>
        public bool DeleteValue(string subKey, string key)
        {
            try
            {
                using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
                {
                    if (rootKey != null)
                    {
                        if (string.IsNullOrEmpty(subKey))
                        {
                            if (!string.IsNullOrEmpty(key))
                            {
                                rootKey.DeleteValue(key, true);
                            }
                        }
                        else
                        {
                            using (RegistryKey targetKey = rootKey.OpenSubKey(subKey, true))
                            {
                                if (targetKey != null)
                                {
                                    targetKey.DeleteValue(key, true);
                                }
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

        public bool DeleteSubKey(string SubKey)
        {
            // The single argument is the child key removed from directly under the root.
            return DeleteSubKey("", SubKey);
        }

        /// <summary>
        /// Removes key and all its descendants from under subKey, or from under the root when
        /// subKey is empty. A missing key throws and becomes false, while a missing subKey still
        /// returns true.
        /// </summary>
        public bool DeleteSubKey(string subKey, string key)
        {
            try
            {
                using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
                {
                    if (rootKey != null)
                    {
                        if (string.IsNullOrEmpty(subKey))
                        {
                            if (!string.IsNullOrEmpty(key))
                            {
                                rootKey.DeleteSubKeyTree(key, true);
                            }
                        }
                        else
                        {
                            using (RegistryKey targetKey = rootKey.OpenSubKey(subKey, true))
                            {
                                if (targetKey != null)
                                {
                                    targetKey.DeleteSubKeyTree(key, true);
                                }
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

        public bool IsExist(string key)
        {
            return IsExist("", key);
        }

        /// <summary>
        /// With an empty key this only checks that the (sub)key exists; otherwise it is true only
        /// when the named value is present. A missing root gives false and is not created here.
        /// </summary>
        public bool IsExist(string subKey, string key)
        {
            using (RegistryKey rootKey = Registry.CurrentUser.OpenSubKey(KeyOmenRootPath, false))
            {
                if (rootKey != null)
                {
                    if (string.IsNullOrEmpty(subKey))
                    {
                        return string.IsNullOrEmpty(key) || rootKey.GetValue(key) != null;
                    }
                    using (RegistryKey targetKey = rootKey.OpenSubKey(subKey, true))
                    {
                        if (targetKey != null)
                        {
                            return string.IsNullOrEmpty(key) || targetKey.GetValue(key) != null;
                        }
                    }
                }
            }
            return false;
        }

        public string[] GetSubKeyNames()
        {
            return GetSubKeyNames("");
        }

        /// <summary>
        /// A missing subkey yields an empty array rather than null, so callers can enumerate the
        /// result directly.
        /// </summary>
        public string[] GetSubKeyNames(string subKey)
        {
            using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
            {
                if (rootKey != null)
                {
                    if (string.IsNullOrEmpty(subKey))
                    {
                        return rootKey.GetSubKeyNames();
                    }
                    using (RegistryKey targetKey = rootKey.OpenSubKey(subKey, true))
                    {
                        return targetKey == null ? new string[0] : targetKey.GetSubKeyNames();
                    }
                }
            }
            return new string[0];
        }

        public string[] GetValueNames()
        {
            return GetValueNames("");
        }

        /// <summary>
        /// Follows the same lookup pattern as GetSubKeyNames but lists value names; a default value
        /// that has been set appears as an empty string.
        /// </summary>
        public string[] GetValueNames(string SubKey)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
            {
                if (rk != null)
                {
                    if (string.IsNullOrEmpty(SubKey))
                    {
                        return rk.GetValueNames();
                    }
                    using (RegistryKey sk = rk.OpenSubKey(SubKey, true))
                    {
                        return sk == null ? new string[0] : sk.GetValueNames();
                    }
                }
            }
            return new string[0];
        }
    }
}
