namespace IXVEVO.Omen.Core.Model.AppIndexer.Utilities
{
    using Microsoft.Win32;

    /// <summary>
    /// Registry reads used by the indexers; missing keys and values give empty results.
    /// </summary>
    public interface IRegistry
    {
        string[] GetRegistryKeys(RegistryKey root, string path);

        string GetRegistryValue(RegistryKey root, string path, string name);
    }
}
