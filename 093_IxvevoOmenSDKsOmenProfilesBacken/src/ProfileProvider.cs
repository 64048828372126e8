using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructures;
using Ixvevo.Omen.SDKs.OmenProfilesBackend;
using Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Ixvevo.Omen.SDKs
{
    /// <summary>
    /// Profile provider over the profiles file of the given folder (read and written through
    /// FileHandler). The profile metadata is the "Profile" value of the "Profile" module, stored as
    /// "Kind+json".
    /// </summary>
    public class ProfileProvider : IProfileProvider
    {
        private readonly FileHandler _fileHandler;
        private readonly string _activeProfilePath;

        public ProfileProvider(string fileName, string folderPath)
        {
            _fileHandler = new FileHandler(fileName, folderPath);
            _activeProfilePath = Path.Combine(folderPath, Constants.PROFILES_ACTIVE_FILE);
        }

        public UserProfiles UserProfiles { get; private set; }

        public string GetActiveProfile()
        {
            return File.Exists(_activeProfilePath) ? File.ReadAllText(_activeProfilePath) : string.Empty;
        }

        public bool UpdateUserProperties(string userID, KeyValuePair<string, object> keyValuePair, bool shouldDelete)
        {
            var properties = new Dictionary<string, object> { { keyValuePair.Key, keyValuePair.Value } };
            return _fileHandler.WriteProfilesFile(shouldDelete ? Constants.PROFILES_ACT_DELETE : Constants.PROFILES_ACT_UPDATE, userID, properties) == Constants.PASSED;
        }

        public bool UpdateProfile(string userID, Profile profile)
        {
            return _fileHandler.WriteProfilesFile(Constants.PROFILES_ACT_UPDATE, userID, profile) == Constants.PASSED;
        }

        public bool DeleteProfile(string userID, string profileID)
        {
            return _fileHandler.WriteProfilesFile(Constants.PROFILES_ACT_DELETE, userID, profileID) == Constants.PASSED;
        }

        public Profile GetProfile(string userID, string profileID)
        {
            return Deserialize<Profile>(_fileHandler.ReadProfilesFile(Constants.PROFILES_ACT_SINGLE, userID, profileID));
        }

        public UserProfiles GetAllProfiles(string userID, string defaultProfileName = null)
        {
            // A user without a profiles file yet has no profiles (callers read the result directly).
            UserProfiles = Deserialize<UserProfiles>(_fileHandler.ReadProfilesFile(Constants.PROFILES_ACT_ALL, userID)) ?? new UserProfiles(userID, new List<Profile>());
            return UserProfiles;
        }

        public IList<IProfileMetadata> GetAllProfilesMetadata(string userID, string defaultProfileName = null)
        {
            var metadataList = new List<IProfileMetadata>();
            foreach (Profile profile in GetAllProfiles(userID, defaultProfileName)?.Profiles ?? new List<Profile>())
            {
                string stored = (profile.ProfileModules ?? new List<IProfileSingleModule>())
                    .Where(m => m.Module == Constants.PROFILES_MODULE_NAME)
                    .SelectMany(m => m.ModuleValues ?? new List<IModuleFeature>())
                    .SelectMany(f => f.Data ?? new List<IDictionary<string, object>>())
                    .Where(d => d.ContainsKey(Constants.PROFILES_MODULE_NAME))
                    .Select(d => Convert.ToString(d[Constants.PROFILES_MODULE_NAME])).FirstOrDefault();
                ProfileMetadata metadata = stored == null ? null : Deserialize<ProfileMetadata>(stored.Substring(stored.IndexOf('+') + 1));
                if (metadata != null)
                {
                    metadataList.Add(metadata);
                }
            }
            return metadataList;
        }

        public string GetPersistentProfile(string userID, string defaultProfileName = null)
        {
            var properties = Deserialize<Dictionary<string, object>>(_fileHandler.ReadProfilesFile(Constants.PROFILES_ACT_USER_PROPERTIES, userID));
            return properties != null && properties.TryGetValue(Constants.PERSISTENT_PROFILE_KEY, out object id) ? Convert.ToString(id) : null;
        }

        public bool SetPersistentProfile(string userID, string persistentProfileID)
        {
            return UpdateUserProperties(userID, new KeyValuePair<string, object>(Constants.PERSISTENT_PROFILE_KEY, persistentProfileID), false);
        }

        public Task<bool> UpdateUserPropertiesAsync(string userID, KeyValuePair<string, object> keyValuePair, bool shouldDelete)
        {
            return Task.Run(() => UpdateUserProperties(userID, keyValuePair, shouldDelete));
        }

        public Task<bool> UpdateProfileAsync(string userID, Profile profile)
        {
            return Task.Run(() => UpdateProfile(userID, profile));
        }

        public Task<bool> DeleteProfileAsync(string userID, string profileID)
        {
            return Task.Run(() => DeleteProfile(userID, profileID));
        }

        public Task<Profile> GetProfileAsync(string userID, string profileID)
        {
            return Task.Run(() => GetProfile(userID, profileID));
        }

        public Task<UserProfiles> GetAllProfilesAsync(string userID, string defaultProfileName = null)
        {
            return Task.Run(() => GetAllProfiles(userID, defaultProfileName));
        }

        public Task<IList<IProfileMetadata>> GetAllProfilesMetadataAsync(string userID, string defaultProfileName = null)
        {
            return Task.Run(() => GetAllProfilesMetadata(userID, defaultProfileName));
        }

        public Task<string> GetPersistentProfileAsync(string userID, string defaultProfileName = null)
        {
            return Task.Run(() => GetPersistentProfile(userID, defaultProfileName));
        }

        public Task<bool> SetPersistentProfileAsync(string userID, string persistentProfileID)
        {
            return Task.Run(() => SetPersistentProfile(userID, persistentProfileID));
        }

        /// <summary>
        /// FileHandler answers "bad-request", "failed", "null" or an empty string when there is
        /// nothing to read; those give null.
        /// </summary>
        private static T Deserialize<T>(string json) where T : class
        {
            if (string.IsNullOrEmpty(json) || !(json.StartsWith("{") || json.StartsWith("[")))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings
            {
                Converters =
                {
                    new AbstractConverter<Profile, IProfile>(),
                    new AbstractConverter<ProfileSingleModule, IProfileSingleModule>(),
                    new AbstractConverter<ModuleFeature, IModuleFeature>(),
                    new AbstractConverter<Dictionary<string, object>, IDictionary<string, object>>()
                },
            });
        }
    }
}
