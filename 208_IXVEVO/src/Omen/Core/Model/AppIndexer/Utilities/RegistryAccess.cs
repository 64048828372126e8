namespace IXVEVO.Omen.Core.Model.AppIndexer.Utilities
{
    using System;
    using Microsoft.Win32;

    /// <summary>
    /// Reads the real registry; a missing key gives no subkeys and a missing value an empty string.
    /// </summary>
    public class RegistryAccess : IRegistry
    {
        public string[] GetRegistryKeys(RegistryKey root, string path)
        {
            using (RegistryKey key = root.OpenSubKey(path, false))
            {
                return key?.GetSubKeyNames() ?? Array.Empty<string>();
            }
        }

        public string GetRegistryValue(RegistryKey root, string path, string name)
        {
            using (RegistryKey key = root.OpenSubKey(path, false))
            {
                return key?.GetValue(name)?.ToString() ?? string.Empty;
            }
        }
    }
}
