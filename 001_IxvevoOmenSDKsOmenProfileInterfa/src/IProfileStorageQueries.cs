using Microsoft.Win32;

namespace Ixvevo.Omen.SDKs.OmenProfileInterfaces
{
    /// <summary>
    /// Each instance holds an open registry handle; call Dispose once the work is done so other
    /// processes can read the key.
    /// </summary>
    public interface IProfileStorageQueries
    {
        /// <summary>
        /// Create SubKey if not exist.
        /// </summary>
        /// <param name="SubKey">"HKCU/Software/"</param>
        /// <returns></returns>
        bool CreateSubKey(string SubKey);

        /// <summary>
        /// Set value with given key in root folder. kind is default to RegistryValueKind.String All value passed in will be convert to string.
        /// </summary>
        /// <param name="key">key of key value pair</param>
        /// <param name="value">value of key value pair</param>
        /// <returns></returns>
        bool SetValue(string key, object value);

        /// <summary>
        /// Set value with given key in certain folder. kind is default to RegistryValueKind.String All value passed in will be convert to string.
        /// </summary>
        /// <param name="subKey">"Subfolder name" can make subfolder.</param>
        /// <param name="key">key of key value pair</param>
        /// <param name="value">value of key value pair</param>
        /// <returns></returns>
        bool SetValue(string subKey, string key, object value);
        /// <summary>
        /// Unlike the shorter overloads, this one lets the caller choose the registry kind instead
        /// of storing a string.
        /// </summary>
        bool SetValue(string subKey,string key,object value,RegistryValueKind valueKind);

        /// <summary>
        /// Get value in root folder based on key.
        /// </summary>
        /// <param name="key">key of key value pair</param>
        /// <returns></returns>
        object GetValue(string key);

        /// <summary>
        /// Get value in certain folder based on key.
        /// </summary>
        /// <param name="subKey">"Subfolder name" can make subfolder.</param>
        /// <param name="key">key of key value pair</param>
        /// <returns></returns>
        object GetValue(string subKey, string key);

        /// <summary>
        /// Get value kind for certain key in certain folder.
        /// </summary>
        /// <param name="subKey">"Subfolder name" can make subfolder.</param>
        /// <param name="key">key of key value pair</param>
        /// <returns></returns>
        RegistryValueKind GetValueKind(string subKey,string key);

        /// <summary>
        /// Delete key in root folder.
        /// </summary>
        /// <param name="key">key of key value pair</param>
        /// <returns></returns>
        bool DeleteValue(string key);

        /// <summary>
        /// Delete key in certain folder.
        /// </summary>
        /// <param name="subKey">"Subfolder name" can make subfolder.</param>
        /// <param name="key">key of key value pair</param>
        /// <returns></returns>
        bool DeleteValue(string subKey, string key);

        /// <summary>
        /// Delete certain folder
        /// </summary>
        /// <param name="folder">OneDump/Profile/userid</param>
        /// <returns></returns>
        bool DeleteSubKey(string folder);

        /// <summary>
        /// Delete certain key value pair in certain folder
        /// </summary>
        /// <param name="subKey">"Subfolder name" can make subfolder.</param>
        /// <param name="key">key of key value pair</param>
        /// <returns></returns>
        bool DeleteSubKey(string subKey, string key);

        /// <summary>
        /// Check if key value pair exist in root folder
        /// </summary>
        /// <param name="key">key of key value pair</param>
        /// <returns></returns>
        bool IsExist(string key);

        /// <summary>
        /// Check if key vlaue pair exist in certain folder.
        /// </summary>
        /// <param name="subKey">"Subfolder name" can make subfolder.</param>
        /// <param name="key">key of key value pair</param>
        /// <returns></returns>
        bool IsExist(string subKey, string key);

        /// <summary>
        /// Release registry key in storage. Must use when you wish to do operation in storage. Otherwise other process cannot read from unreleased handle.
        /// Example 1.Release in between \n
        /// using var storage = StorageApiFactory.GetStorageQuery(new StorageConfig(StorageScope.CurrentUser, StoragePath.OmenOnedump));\n
        /// storage.SetValue(profilePath, ProfileName, profile.ToJson()); \n
        /// storage.Dispose(); \n
        /// storage.SetValue(profilePath,BoolKeyName,true);\n
        ///
        /// Example 2. Release after done in same function\n
        /// using var storage = StorageApiFactory.GetStorageQuery(new StorageConfig(StorageScope.CurrentUser, StoragePath.OmenOnedump));\n
        /// storage.SetValue(profilePath, ProfileName, profile.ToJson());\n
        /// return true
        ///
        /// </summary>
        void Dispose();

        /// <summary>
        /// Get all subkey name of root folder
        /// </summary>
        /// <returns></returns>
        string[] GetSubKeyNames();

        /// <summary>
        /// Get all subkey name of certain folder.
        /// </summary>
        /// <param name="subKey">"Subfolder name" can make subfolder.</param>
        /// <returns></returns>
        string[] GetSubKeyNames(string subKey);

        /// <summary>
        /// Get all key name of roof folder
        /// </summary>
        /// <returns></returns>
        string[] GetValueNames();

        /// <summary>
        /// Get all key name of certain folder.
        /// </summary>
        /// <param name="subKey">"Subfolder name"</param>
        /// <returns></returns>
        string[] GetValueNames(string subKey);

        /// <summary>
        /// Copies one subkey to another path; both paths are relative to the storage root, like the
        /// other members.
        /// </summary>
        void CopySubkey(string srcSubKey, string dstSubKey);
    }

}
