/*
 * Adapts registry-style sub key and value calls onto a JSON registry storage wrapper built over a
 * profile provider. Only the overloads that take a sub key are supported; the key-only ones throw
 * NotSupportedException. Create, delete and set calls are serialized on one lock object, while
 * reads, kind lookups, name listings and copies go to the wrapper without it. Calls whose key is
 * "Profile" get "Profile" appended to the sub key first, so profile JSON lives in its own child
 * key.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Omen.SDKs;
using Ixvevo.Omen.SDKs.OmenProfilesBackend;
using Microsoft.Win32;
using System;
using System.IO;
using UWP = Windows.ApplicationModel;
using WinReg = Microsoft.Win32;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    /// <summary>
    /// This is the bridge between the omen Registry style keys and the Json storage
    /// of the profile provider.
    /// </summary>
    public class FileStorage : IStorage
    {
        /// <summary>
        /// Dedicated lock object guarding the calls through the storage wrapper.
        /// </summary>
        private Object _lockObj = new Object();
        private JsonRegistryStorageWrapper _jsonStorageWrapper;      

        public FileStorage(IProfileProvider profileProvider = null)
        {
            // A null argument is replaced by the provider that ProfileFactory creates.
            profileProvider = profileProvider ?? ProfileService.ProfileFactory.CreateProfileProvider();

            _jsonStorageWrapper = new JsonRegistryStorageWrapper(profileProvider);
        }

        public void Dispose()
        {
            // Calls after this reach a null wrapper, so the instance must not be used after
            // Dispose.
            _jsonStorageWrapper = null;
        }

        public bool CreateSubKey(string subKey)
        {
            bool result = false;
            lock (_lockObj)
            {
                result = _jsonStorageWrapper.CreateSubKey(subKey);
            }
            return result;
        }

        public bool DeleteSubKey(string subKey)
        {
            throw new NotSupportedException();
        }

        public bool DeleteSubKey(string subKey, string key)
        {
            bool result = false;
            lock (_lockObj)
            {
                result = _jsonStorageWrapper.DeleteSubKey(subKey, key);
            }
            return result;
        }

        public bool DeleteValue(string key)
        {
            throw new NotSupportedException();
        }

        public bool DeleteValue(string subKey, string key)
        {
            bool result = false;
            lock (_lockObj)
            {
                result = _jsonStorageWrapper.DeleteValue(subKey, key);
            }
            return result;
        }

        public bool IsExist(string key)
        {
            throw new NotSupportedException();
        }

        public bool IsExist(string subKey, string key)
        {
            /// NOT using the wrapper directly because we need to call some combine for profile keys
            if (key.Equals("Profile"))
            {
                // Unlike GetValue and the three-argument SetValue, this appends without a suffix
                // check, so sub key A\Profile with key Profile becomes A\Profile\Profile.
                subKey = Path.Combine(subKey, key);
            }
            return _jsonStorageWrapper.IsExist(subKey, key);
        }

        public object GetValue(string key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same "Profile" path rule as the three-argument SetValue, so a read finds what SetValue wrote.
        /// </summary>
        public object GetValue(string subKey, string key)
        {
             /// NOT using the wrapper directly because we need to call some combine for profile keys
            if (key.Equals("Profile") && (!subKey.EndsWith("Profile\\") && !subKey.EndsWith("Profile")))
            {
                subKey = Path.Combine(subKey, key);
            }
            object value = _jsonStorageWrapper.GetValue(subKey, key);
            // The logged sub key is the resolved one, showing where the read actually went.
            OMENEventSource.Log.Info($"{nameof(FileStorage)} GetValue = {subKey} :: Key = {key} :: value = {value?? "NULL"}");

            return value;
        }

        public RegistryValueKind GetValueKind(string subKey, string key)
        {
            return _jsonStorageWrapper.GetValueKind(subKey, key);
        }

        public string[] GetSubKeyNames()
        {
            throw new NotSupportedException();
        }

        public string[] GetSubKeyNames(string subKey)
        {
            return _jsonStorageWrapper.GetSubKeyNames(subKey);
        }

        public string[] GetValueNames()
        {
            throw new NotSupportedException();
        }

        public string[] GetValueNames(string subKey)
        {
            return _jsonStorageWrapper.GetValueNames(subKey, false);
        }

        public bool SetValue(string key, object value)
        {
            throw new NotSupportedException("subkey must be provided");
        }

        public bool SetValue(string subKey, string key, object value)
        {
            /// NOT using the wrapper directly because we need to call some combine for profile keys
           
            if (key.Equals("Profile") && (!subKey.EndsWith("Profile\\") && !subKey.EndsWith("Profile")))
            {

                // Same rule as GetValue; the combined path is also what gets logged below.
                subKey = Path.Combine(subKey, key);
            }
            bool result = false;
            lock (_lockObj)
            {
                // The wrapper call and its log line run under the lock, so concurrent setters
                // write one at a time.
                result = _jsonStorageWrapper.SetValue(subKey, key, value);
                OMENEventSource.Log.Info("FileStorage " + result.ToString() + " :: SetValue = " + subKey + " :: Key = " + key + ":: value = " + value.ToString());
            }
            return result;
            
        }

        public bool SetValue(string subKey, string key, object value, RegistryValueKind valueKind)
        {
            /// NOT using the wrapper directly because we need to call some combine for profile keys
            if (key.Equals("Profile"))
            {
                // This overload appends whenever the key is Profile, without the suffix check the
                // three-argument overload makes.
                subKey = Path.Combine(subKey, key);
            }
            bool result = false;
            lock (_lockObj)
            {
                result = _jsonStorageWrapper.SetValue(subKey, key, value, valueKind);
                OMENEventSource.Log.Info("FileStorage " + result.ToString() + " :: SetValue = " + subKey + " :: Key = " + key + ":: value = " + value.ToString() + " :: type " + valueKind.ToString());
            }
            return result;
        }

        public void CopySubkey(string srcSubKey, string dstSubKey)
        {
            // Runs without the lock used by the writing methods.
            _jsonStorageWrapper.CopySubkey(srcSubKey, dstSubKey);
        }
    }

}
