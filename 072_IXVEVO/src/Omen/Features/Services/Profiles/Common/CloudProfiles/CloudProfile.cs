/*
 * Holds one profile in the JSON form exchanged with the cloud: an id, timestamps, a deleted flag
 * and a list of modules that each carry their values. For upload, ExportProfile or ExportMacros
 * fill ProfileModules from local storage through the helper's module factory, and
 * CreateSingleValueProfileObject wraps a single value. For download, ImportProfile either deletes
 * the profile or points each module at cloud profile storage and has it write its values. The
 * internal fields (storage, helper, provider, user id) are not public, so Newtonsoft leaves them
 * out of the JSON and they only steer the import and export calls.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Ixvevo.Omen.SDKs;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles
{
    public class CloudProfile
    {
        internal ProfileStorage _profileStorage;
        internal CloudProfileHelper _cloudProfileHelper;
        internal IProfileProvider _profileProvider;
        internal string _userId;

        [JsonProperty("cloudTimeUpdated")]
        public long CloudTimeStamp { get; set; }
        [JsonProperty("profileId")]
        public string ProfileId { get; set; }
        [JsonProperty("profileImageTimestamp")]
        public long? IconChangeTimestamp { get; set; }
        [JsonProperty("modules")]
        public virtual List<ProfileSingleModule> ProfileModules { get; set; }
        [JsonProperty("deleted")]
        public virtual bool Deleted { get; set; }

        /// <summary>
        /// Empty strings mean "leave unset": ProfileId and _userId then keep their defaults, and
        /// later methods fill an empty _userId from ProfileStorageUtility.GetUserId().
        /// </summary>
        internal CloudProfile(ProfileStorage profileStorage, CloudProfileHelper helper, IProfileProvider profileProvider, string profileId = "", string userId = "")
        {
            _cloudProfileHelper = helper;
            _profileStorage = profileStorage;
            _profileProvider = profileProvider;
            if (!string.IsNullOrEmpty(profileId))
            {
                this.ProfileId = profileId;
            }

            if (!string.IsNullOrEmpty(userId))
            {
                _userId = userId;
            }
        }

        /// <summary>
        /// Sets only the id and the modules; the storage, helper and provider fields stay null, and
        /// Deleted and both timestamps keep their defaults.
        /// </summary>
        public CloudProfile(Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure.Profile srcProfile)
        {
            this.ProfileId = srcProfile.ProfileID;
            this.ProfileModules = GetProfileModules(srcProfile);
        }

        /// <summary>
        /// Wraps each SDK module in the source order, giving each one its own CloudProfileUtilities
        /// instance.
        /// </summary>
        internal List<ProfileSingleModule> GetProfileModules(Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure.Profile srcProfile)
        {
            List<ProfileSingleModule> tempSingleModules = new List<ProfileSingleModule>();
            foreach (IProfileSingleModule module in srcProfile.ProfileModules)
            {
                tempSingleModules.Add(new ProfileSingleModule(module, new CloudProfileUtilities()));
            }

            return tempSingleModules;
        }

        public CloudProfile(ProfileStorage profileStorage, string profileId, IProfileProvider profileProvider) 
        : this(profileStorage, new CloudProfileHelper(), profileProvider, profileId, "")
        { }

        public CloudProfile(ProfileStorage profileStorage, string profileId, string userId) 
        : this(profileStorage, new CloudProfileHelper(), ProfileFactory.CreateProfileProvider(null, null), profileId, userId)
        { }

        /// <summary>
        /// Newtonsoft uses this public parameterless constructor when it deserializes, so a
        /// downloaded profile gets default storage, a helper and a provider before ImportProfile
        /// runs.
        /// </summary>
        public CloudProfile() 
        : this(ProfileFactory.CreateProfileStorage(string.Empty, null), new CloudProfileHelper(), ProfileFactory.CreateProfileProvider(null, null), "", "")
        { }

        /// <summary>
        /// When the path does not exist in the given storage, ProfileModules is left as it was.
        /// </summary>
        public void ExportProfile(string fullStoragePath, ProfileStorage storage)
        {
            if (storage.IsExist(fullStoragePath, string.Empty))
            {
                this.LogInfo("IXVEVO.Omen.Features.Services.Profiles.Common: ExportProfile");
                this.ProfileModules = this.GetAllModules(fullStoragePath, storage);
                this.LogInfo(string.Format("IXVEVO.Omen.Features.Services.Profiles.Common: {0} had {1} values", "ExportProfile", ProfileModules.Count));
            }
        }

        /// <summary>
        /// Nothing changes unless the feature path splits into components with a feature id; on
        /// success both timestamps become 0 and the profile holds exactly one module with exactly
        /// this one value.
        /// </summary>
        public void CreateSingleValueProfileObject(CloudProfileValue cloudValue, bool isDeleted = false)
        {
            ProfilePathElements componentPath = ProfileStorageUtility.BreakProfilePathIntoComponents(cloudValue.Feature);

            if (!string.IsNullOrEmpty(componentPath?.featureId))
            {
                ProfileId = componentPath.profileId;
                string moduleName = componentPath.moduleId;
                IconChangeTimestamp = 0;
                Deleted = isDeleted;
                CloudTimeStamp = 0;
                ProfileSingleModule singleModule = _cloudProfileHelper.CreateProfileSingleModule(moduleName, _profileStorage);

                singleModule.ModuleValues = new List<CloudProfileValue> { cloudValue };

                ProfileModules = new List<ProfileSingleModule> { singleModule };
            }
        }

        public void ExportMacros(ProfileStorage cloudProfileStorage)
        {
            // ImportProfile checks for this id to route the modules into macro storage instead of
            // profile storage.
            ProfileId = CloudProfileHelper.MacroTitle;
            ProfileModules = new List<ProfileSingleModule>();

            // Both macro keys are exported, each as its own module.
            List<string> macroKeys = new List<string>
            {
                "AccMacros",
                "AccMacrosV2"
            };

            foreach (string macroKey in macroKeys)
            {
                ProfileSingleModule singleModule = _cloudProfileHelper.CreateProfileSingleModule(macroKey, cloudProfileStorage);
                // Doing this instead of GetAllModuleValues because there's a lot of sub keys in the macro folder that we don't care to sync
                singleModule.ModuleValues = singleModule.GetSubkeyValue(string.Empty, macroKey, true);
                ProfileModules.Add(singleModule);
            }
        }

        /// <summary>
        /// The order matters: cloud profile storage is created first, the macro check may then
        /// replace it, and only after that are deleted profiles removed or modules written.
        /// </summary>
        public virtual void ImportProfile(IProfileProvider profileProvider)
        {
            _profileStorage = ProfileFactory.CreateCloudProfileStorage(string.Empty, profileProvider);
            // The stored user id is kept if set; otherwise the current user's id is looked up.
            _userId = string.IsNullOrEmpty(_userId) ? ProfileStorageUtility.GetUserId() : _userId;

            if (ProfileId.Equals(CloudProfileHelper.MacroTitle))
            {
                _profileStorage = ProfileFactory.CreateCloudMacroStorage(string.Empty);
            }

            if (Deleted)
            {
                this.LogInfo("IXVEVO.Omen.Features.Services.Profiles.Common: ImportProfile, profile was deleted");
                _cloudProfileHelper.DeleteProfile(_userId, ProfileId, profileProvider);
                return;
            }

            // A null module list is treated as empty; each module's storage is overwritten so its
            // writes go to the storage chosen above, not the one it was built with.
            foreach (ProfileSingleModule singleModule in ProfileModules ?? new List<ProfileSingleModule>())
            {
                singleModule._profileStorage = _profileStorage;
                singleModule.WriteModuleValuesToStorage();
            }
        }

        /// <summary>
        /// Reads the profile for this user and ProfileId from the provider; when the provider
        /// returns no profile the result is an empty list.
        /// </summary>
        internal virtual List<ProfileSingleModule> GetAllModules(string fullStoragePath, ProfileStorage profileStorage)
        {
            this.LogInfo("IXVEVO.Omen.Features.Services.Profiles.Common: GetAllModules for current profile");
            _userId = string.IsNullOrEmpty(_userId) ? ProfileStorageUtility.GetUserId() : _userId;

            IList<IProfileSingleModule> profileModules = _profileProvider.GetProfile(_userId, ProfileId)?.ProfileModules;
            List<ProfileSingleModule> interationList = new List<ProfileSingleModule>();

            foreach (IProfileSingleModule module in profileModules ?? new List<IProfileSingleModule>())
            {
                ProfileSingleModule singleModule = _cloudProfileHelper.CreateProfileSingleModule(profileStorage, module);
                // Each module is initialised at its own subpath, for example fullStoragePath
                // joined with the module name by Path.Combine.
                singleModule.Init(Path.Combine(fullStoragePath, singleModule.Module));
                interationList.Add(singleModule);
            }

            return interationList;
        }
    }
}
