namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Storage;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles;
    using IXVEVO.Omen.Features.Services.Profiles.Common.Properties;
    using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
    using IXVEVO.Omen.Logger;
    using Ixvevo.Omen.SDKs;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Factory using to create profiles.
    /// A profile consist from id, name, icon path and application list.
    /// </summary>
    public static class ProfileFactory
    {
        /// <summary>
        /// Default profile identifier.
        /// </summary>
        public static readonly string DefaultProfileId = Guid.Empty.ToString();

        /// <summary>
        /// Default profile name.
        /// </summary>
        public static string DefaultProfileName = Resources.StringDefaultProfile;

        /// <summary>
        /// Create profile.
        /// </summary>
        /// <returns>New profile.</returns>
        public static IProfile CreateProfile()
        {
            return new Profile();
        }

        /// <summary>
        /// Create default profile.
        /// </summary>
        /// <returns>Default profile.</returns>
        public static IProfile CreateDefaultProfile()
        {
            OMENEventSource.Log.Info("CreateDefaultProfile");
            // Built through the id-checking overload, so the result is null only if
            // DefaultProfileId were empty, which Guid.Empty.ToString() never is.
            IProfile profile = CreateProfile(DefaultProfileId);

            // Set again after construction so the default profile always carries the all-zero GUID
            // id, even when the retry loop in CreateProfile(string) gave up.
            profile.Id = DefaultProfileId;
            // A name already set by the Profile constructor is kept; only an empty or null name
            // falls back to DefaultProfileName.
            if (string.IsNullOrEmpty(profile.Name))
            {
                profile.Name = DefaultProfileName;
            }

            return profile;
        }

        /// <summary>
        /// Create profile with name, icon path and application list.
        /// </summary>
        /// <param name="profileName">Profile name.</param>
        /// <param name="iconPath">Icon path.</param>
        /// <param name="isIconCustom">Indicates whether icon is custom.</param>
        /// <param name="appList">List of application names.</param>
        /// <returns>New profile.</returns>
        public static IProfile CreateProfile(string profileName, string iconPath, bool isIconCustom, List<string> appList)
        {
            return CreateProfile(profileName, iconPath, isIconCustom, appList, false);
        }

        /// <summary>
        /// Create profile with name, icon path and application list.
        /// </summary>
        /// <param name="profileName">Profile name.</param>
        /// <param name="iconPath">Icon path.</param>
        /// <param name="isIconCustom">Indicates whether icon is custom.</param>
        /// <param name="appList">List of application names.</param>
        /// <param name="isPersistent">Indicates whether profile is persistent.</param>
        /// <returns>New profile.</returns>
        public static IProfile CreateProfile(string profileName, string iconPath, bool isIconCustom, List<string> appList, bool isPersistent)
        {
            return new Profile(profileName, iconPath, isIconCustom, appList, isPersistent);
        }
        

        /// <summary>
        /// Create profile with a specific GUID.
        /// </summary>
        /// <param name="profileId">Profile GUID.</param>
        /// <returns>New profile.</returns>
        public static IProfile CreateProfile(string profileId)
        {
            // Empty or null ids are rejected with null rather than an exception, so callers must
            // check the result.
            if (string.IsNullOrEmpty(profileId))
            {
                OMENEventSource.Log.Error("Profile ERROR  CreateProfile id is empty, illegal parameter");
                return null;
            }

            Profile profile = new Profile(profileId);

            int iDiv = 0;

            // The constructor is trusted only when the resulting Id matches the requested one; on
            // a mismatch a fresh Profile is built and compared again.
            while (profile.Id != profileId)
            {
                OMENEventSource.Log.Error("ERRORoger Profile ERROR  id not equal  " + iDiv.ToString() + "  input ::" + profileId + "    output ::" + profile.Id);
                profile = new Profile(profileId);
                iDiv++;
                // Gives up after 22 constructions in all (the first plus 21 retries), so the
                // returned profile may still carry a different Id than requested.
                if (iDiv > 20)
                {
                    OMENEventSource.Log.Error("Profile ERROR  id not equal  " + iDiv.ToString() + "  input ::" + profileId + "    output ::" + profile.Id + " GGGGGGGGG");
                    break;
                }
            }

            return profile;
        }

        /// <summary>
        /// Create profile from JSON.
        /// </summary>
        /// <param name="profileJson">String JSON.</param>
        /// <returns>New profile.</returns>
        public static IProfile CreateProfileFromJson(string profileJson)
        {
            try
            {
                // Any exception from deserialization is swallowed and null is returned, so
                // malformed JSON and an empty result both reach the caller as null.
                return JsonConvert.DeserializeObject<Profile>(profileJson);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Exception deserializing profile from json; " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Profile storage include profile json using storage and legacy list.
        /// </summary>
        /// <param name="moduleId">Module id.</param>
        /// <param name="legacyHandler">Handler legacy profile load.</param>
        /// <returns>New profile storage.</returns>
        public static ProfileStorage CreateProfileStorage(string moduleId, ILegacyProfileHandler legacyHandler = null)
        {
            // An empty profile id is passed, so this storage is not bound to a single profile,
            // unlike CreateStorageByProfileId.
            return new ProfileStorage(moduleId, CreateFileStorage(), legacyHandler, "");
        }

        /// <summary>
        /// Profile storage per module per profile identifier using profile json using storage and legacy list.
        /// </summary>
        /// <param name="moduleId">Module id.</param>
        /// <param name="profileId">Specific profile id.</param>
        /// <param name="legacyHandler">Handler legacy profile load.</param>
        /// <returns>New profile storage.</returns>
        public static ProfileStorage CreateStorageByProfileId(string moduleId, string profileId = "", ILegacyProfileHandler legacyHandler = null)
        {
            return new ProfileStorage(moduleId, CreateFileStorage(), legacyHandler, profileId);
        }

        /// <summary>
        /// Cloud profile storage using file storage.
        /// </summary>
        /// <param name="moduleId">Module id.</param>
        /// <returns>New profile storage.</returns>
        public static ProfileStorage CreateCloudProfileStorage(string moduleId)
        {
            return new CloudProfileStorage(moduleId, CreateFileStorage());
        }

        /// <summary>
        /// Cloud profile storage using file storage of the given profile provider.
        /// </summary>
        /// <param name="moduleId">Module id.</param>
        /// <param name="profileProvider">Profile provider.</param>
        /// <returns>New profile storage.</returns>
        public static ProfileStorage CreateCloudProfileStorage(string moduleId, IProfileProvider profileProvider)
        {
            return new CloudProfileStorage(moduleId, CreateFileStorage(profileProvider));
        }

        /// <summary>
        /// Profile storage include profile json using storage.
        /// </summary>
        /// <param name="moduleId">Module id.</param>
        /// <returns>New profile storage.</returns>
        public static ProfileStorage CreateCloudMacroStorage(string moduleId)
        {
            // Uses the generic StorageFactory storage rather than the profile-backed FileStorage
            // used by the other cloud storage overload.
            return new CloudProfileStorage(moduleId, StorageFactory.CreateStorage());
        }

        /// <summary>
        /// Create file storage.
        /// </summary>
        /// <param name="profileProvider">Profile provider.</param>
        /// <returns>New storage.</returns>
        public static IStorage CreateFileStorage(IProfileProvider profileProvider = null)
        {
            // Without a provider, the shared LocalProfileProvider is reset to its default file
            // name and folder before use, which also affects other users of
            // LocalProfileProvider.ProfileProvider.
            if (profileProvider == null)
            {
                LocalProfileProvider.SetProfileProvider(null, null);
                profileProvider = LocalProfileProvider.ProfileProvider;
            }

            return new FileStorage(profileProvider);
        }

        /// <summary>
        /// Profile storage including profile json using storage and legacy list.
        /// Used separately only for macro storage.
        /// </summary>
        /// <param name="moduleId">Module id.</param>
        /// <param name="legacyHandler">Handler legacy profile load.</param>
        /// <returns>New profile user data storage.</returns>
        public static IStorage CreateUserDataStorage(string moduleId, ILegacyProfileHandler legacyHandler = null)
        {
            // Backed by StorageFactory storage, not by a profile provider.
            return new UserDataStorage(moduleId, StorageFactory.CreateStorage(), legacyHandler);
        }

        /// <summary>
        /// Create profile provider using specific or default file name and location.
        /// </summary>
        /// <param name="fileName">Profile file name.</param>
        /// <param name="folderPath">Toplevel folder.</param>
        /// <returns>Profile provider.</returns> 
        public static IProfileProvider CreateProfileProvider(string fileName = null, string folderPath = null)
        {
            // Replaces the shared static provider, so the returned instance is the one every later
            // LocalProfileProvider.ProfileProvider caller sees.
            LocalProfileProvider.SetProfileProvider(fileName, folderPath);
            return LocalProfileProvider.ProfileProvider;
        }
    }
}
