using System;
using Microsoft.Win32;

namespace IXVEVO.Omen.Core.Common.Storage
{
    /// <summary>
    /// Key/value storage addressed like the registry: values under a key, in optional sub keys.
    /// </summary>
    public interface IStorage : IDisposable
    {
        bool CreateSubKey(string SubKey);

        bool SetValue(string key, object value);

        bool SetValue(string subKey, string key, object value);

        bool SetValue(string subKey, string key, object value, RegistryValueKind valueKind);

        object GetValue(string key);

        object GetValue(string subKey, string key);

        RegistryValueKind GetValueKind(string subKey, string key);

        bool DeleteValue(string key);

        bool DeleteValue(string subKey, string key);

        bool DeleteSubKey(string folder);

        bool DeleteSubKey(string subKey, string key);

        bool IsExist(string key);

        bool IsExist(string subKey, string key);

        string[] GetSubKeyNames();

        string[] GetSubKeyNames(string subKey);

        string[] GetValueNames();

        string[] GetValueNames(string subKey);

        void CopySubkey(string srcSubKey, string dstSubKey);
    }
}
