/*
 * Builds CloudProfile objects from the current user's local profile data. The full export reads
 * every profile of the current user from the provider and converts each one. It then appends one
 * entry for the user's macros, so three profiles give four entries. A single profile can also be
 * exported by id from cloud profile storage under its storage sub-key. Deleted values recorded
 * locally for the user are wrapped one per CloudProfile.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles;
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Ixvevo.Omen.SDKs;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    public static class ProfileExporter
    {
        public static List<CloudProfile> Export(IProfileCloudApi profileCloudApi)
        {
            var provider = ProfileFactory.CreateProfileProvider();
            var currentUser = ProfileStorageUtility.GetUserId();
            var profiles = provider.GetAllProfiles(currentUser, ProfileFactory.DefaultProfileName);
            var cloudProfiles = new List<CloudProfile>();
            foreach (var profile in profiles.Profiles)
            {
                cloudProfiles.Add(Export(profile, profileCloudApi));
            }
            cloudProfiles.Add(ExportMacros());
            return cloudProfiles;
        }

        /// <summary>
        /// Builds the cloud object from the profile data alone; profileCloudApi is not read here.
        /// </summary>
        public static CloudProfile Export(Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure.Profile profile, IProfileCloudApi profileCloudApi)
        {
            return new CloudProfile(profile);
        }

        public static CloudProfile Export(string profileId, IProfileCloudApi profileCloudApi)
        {
            var storage = ProfileFactory.CreateCloudProfileStorage(String.Empty);
            var currentUser = ProfileStorageUtility.GetUserId();
            var cloudProfile = new CloudProfile(storage, profileId, currentUser);
            // The profile's sub-key tells ExportProfile where in the cloud profile storage the
            // profile's values live.
            string subKey = ProfileStorageUtility.GetSubKeyInProfile(profileId);
            cloudProfile.ExportProfile(subKey, storage);
            return cloudProfile;
        }

        public static CloudProfile ExportMacros()
        {
            var currentUser = ProfileStorageUtility.GetUserId();
            var storage = ProfileFactory.CreateCloudMacroStorage(String.Empty);
            // Macros are exported as one CloudProfile whose id is the fixed string "Macros", read
            // from a separate macro storage.
            var cloudProfile = new CloudProfile(storage, "Macros", currentUser);
            cloudProfile.ExportMacros(storage);
            return cloudProfile;
        }

        public static List<CloudProfile> ExportDeletedValues()
        {
            var cloudProfiles = new List<CloudProfile>();
            var cloudHelper = new CloudProfileHelper();
            var currentUser = ProfileStorageUtility.GetUserId();
            var deletedValues = cloudHelper.GetLocalDeletedValuesForUser(currentUser);
            foreach (var deletedValue in deletedValues)
            {
                // Each deleted value gets its own CloudProfile with an empty profile id, built
                // from that single value on the next line.
                var cloudProfile = new CloudProfile(ProfileFactory.CreateCloudProfileStorage(String.Empty), "", currentUser);
                cloudProfile.CreateSingleValueProfileObject(deletedValue, true);
                cloudProfiles.Add(cloudProfile);
            }
            return cloudProfiles;
        }
    }
}
