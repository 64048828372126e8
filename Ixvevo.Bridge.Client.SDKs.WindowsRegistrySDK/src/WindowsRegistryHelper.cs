using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.JsonObjects;
using Microsoft.Win32;

namespace Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK
{
    /// <summary>
    /// Reads and writes registry values by full key path, e.g.
    /// "HKEY_CURRENT_USER\SOFTWARE\Vendor\App". Where there is no registry (not Windows) every key
    /// behaves as missing: reads give no data, checks give false and writes fail.
    /// </summary>
    public static class WindowsRegistryHelper
    {
        public static Task<RegistryValueResult> ReadRegistryValueAsync(string keyPath, string keyName, bool expandEnvironmentNames = true)
        {
            return Task.Run(() =>
            {
                using (RegistryKey key = OpenKey(keyPath, false))
                {
                    return key == null ? new RegistryValueResult() : ReadValue(key, keyName, expandEnvironmentNames);
                }
            });
        }

        /// <summary>
        /// All values of the key by name; empty when the key does not exist.
        /// </summary>
        public static Task<Dictionary<string, RegistryValueResult>> ReadRegistryValuesAsync(string keyPath, bool expandEnvironmentNames = true)
        {
            return Task.Run(() =>
            {
                var values = new Dictionary<string, RegistryValueResult>();
                using (RegistryKey key = OpenKey(keyPath, false))
                {
                    if (key != null)
                    {
                        foreach (string name in key.GetValueNames())
                        {
                            values[name] = ReadValue(key, name, expandEnvironmentNames);
                        }
                    }
                }
                return values;
            });
        }

        /// <summary>
        /// Creates the key when it is missing. Returns false when the key cannot be opened.
        /// </summary>
        public static Task<bool> WriteRegistryValueAsync(string keyPath, string keyName, RegistryValueDataTypes dataType, object dataValue)
        {
            return Task.Run(() =>
            {
                using (RegistryKey key = OpenKey(keyPath, true))
                {
                    if (key == null)
                    {
                        return false;
                    }
                    key.SetValue(keyName, ToNativeValue(dataType, dataValue), ToNativeKind(dataType));
                    return true;
                }
            });
        }

        public static Task<bool> CheckKeyPathExistsAsync(string keyPath)
        {
            return Task.Run(() =>
            {
                using (RegistryKey key = OpenKey(keyPath, false))
                {
                    return key != null;
                }
            });
        }

        private static RegistryKey OpenKey(string keyPath, bool create)
        {
            if (!OperatingSystem.IsWindows() || string.IsNullOrEmpty(keyPath))
            {
                return null;
            }
            int separator = keyPath.IndexOf('\\');
            string rootName = separator < 0 ? keyPath : keyPath.Substring(0, separator);
            string subKey = separator < 0 ? string.Empty : keyPath.Substring(separator + 1).Trim('\\');
            RegistryKey root = GetRoot(rootName);
            if (root == null)
            {
                throw new ArgumentException("unknown registry root in \"" + keyPath + "\"", nameof(keyPath));
            }
            if (subKey.Length == 0)
            {
                return root;
            }
            return create ? root.CreateSubKey(subKey, true) : root.OpenSubKey(subKey, false);
        }

        private static RegistryKey GetRoot(string rootName)
        {
            switch (rootName.ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    return Registry.LocalMachine;
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    return Registry.CurrentUser;
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    return Registry.ClassesRoot;
                case "HKEY_USERS":
                case "HKU":
                    return Registry.Users;
                case "HKEY_CURRENT_CONFIG":
                case "HKCC":
                    return Registry.CurrentConfig;
                default:
                    return null;
            }
        }

        private static RegistryValueResult ReadValue(RegistryKey key, string name, bool expandEnvironmentNames)
        {
            RegistryValueOptions options = expandEnvironmentNames ? RegistryValueOptions.None : RegistryValueOptions.DoNotExpandEnvironmentNames;
            object value = key.GetValue(name, null, options);
            if (value == null)
            {
                return new RegistryValueResult();
            }
            switch (key.GetValueKind(name))
            {
                case RegistryValueKind.DWord:
                    return new RegistryValueResult { DataType = RegistryValueDataTypes.Dword, DataValue = (long)unchecked((uint)(int)value) };
                case RegistryValueKind.QWord:
                    return new RegistryValueResult { DataType = RegistryValueDataTypes.QWord, DataValue = (long)value };
                case RegistryValueKind.ExpandString:
                    return new RegistryValueResult { DataType = RegistryValueDataTypes.ExpandString, DataValue = value };
                case RegistryValueKind.MultiString:
                    return new RegistryValueResult { DataType = RegistryValueDataTypes.MultiString, DataValue = value };
                case RegistryValueKind.String:
                    return new RegistryValueResult { DataType = RegistryValueDataTypes.String, DataValue = value };
                default:
                    return new RegistryValueResult { DataType = RegistryValueDataTypes.Binary, DataValue = value };
            }
        }

        private static RegistryValueKind ToNativeKind(RegistryValueDataTypes dataType)
        {
            switch (dataType)
            {
                case RegistryValueDataTypes.String:
                    return RegistryValueKind.String;
                case RegistryValueDataTypes.ExpandString:
                    return RegistryValueKind.ExpandString;
                case RegistryValueDataTypes.Dword:
                case RegistryValueDataTypes.DWordLE:
                    return RegistryValueKind.DWord;
                case RegistryValueDataTypes.MultiString:
                    return RegistryValueKind.MultiString;
                case RegistryValueDataTypes.QWord:
                    return RegistryValueKind.QWord;
                default:
                    return RegistryValueKind.Binary;
            }
        }

        /// <summary>
        /// DWORDs are stored from the low 32 bits of the given number, so a long such as 44 or
        /// 0xFFFFFFFF fits; a big-endian DWORD is stored as its four bytes, most significant first.
        /// </summary>
        private static object ToNativeValue(RegistryValueDataTypes dataType, object dataValue)
        {
            switch (dataType)
            {
                case RegistryValueDataTypes.Dword:
                case RegistryValueDataTypes.DWordLE:
                    return unchecked((int)Convert.ToInt64(dataValue));
                case RegistryValueDataTypes.DWordBE:
                    byte[] bytes = BitConverter.GetBytes(unchecked((int)Convert.ToInt64(dataValue)));
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(bytes);
                    }
                    return bytes;
                case RegistryValueDataTypes.QWord:
                    return Convert.ToInt64(dataValue);
                case RegistryValueDataTypes.String:
                case RegistryValueDataTypes.ExpandString:
                    return Convert.ToString(dataValue);
                default:
                    return dataValue;
            }
        }
    }
}
