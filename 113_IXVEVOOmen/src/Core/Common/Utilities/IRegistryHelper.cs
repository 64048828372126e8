namespace IXVEVO.Omen.Core.Common.Utilities
{
    using Microsoft.Win32;
    using System.Collections.Generic;

    public interface IRegistryHelper
    {
        List<string> GetSubkeys(string key);

        List<KeyValuePair<string, object>> GetKeyValues(string key);

        string GetKeyValue(string key, string keyToName);

        bool SetRegistryEntry(RegistryKey registryKey, string subKey, string name, object value, RegistryValueKind registryValueKind = RegistryValueKind.DWord);

        bool RegistryHasKey(RegistryKey registryKey, string subKey, string name);
    }
}
