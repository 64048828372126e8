using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Ixvevo.Omen.SDKs.OmenProfilesBackend.Constants;

namespace Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities
{
    /// <summary>
    /// One-time moves of profile data into the profiles file: the registry profiles of the old
    /// storage, and headset modules stored under a name differing only in case from
    /// ACCHEADSET_MODULE_NAME.
    /// </summary>
    public static class ProfilesUtilities
    {
        /// <summary>
        /// Root of the old registry storage, the one the profile background checks before asking
        /// for a migration.
        /// </summary>
        private const string OLD_STORAGE_ROOT_PATH = @"SOFTWARE\IXVEVO\OMEN Ally";

        /// <summary>
        /// Reads every profile of the user under OmenProfile\&lt;welvaVelUserID&gt; in the registry
        /// and merges them into the profiles file under horizonUserID. Profiles already in the
        /// file keep their values and only gain the features they lack. The values stored on the
        /// user key itself become the user properties.
        /// </summary>
        public static bool MigrateSingleUserProfilesToProfilesBackend(string welvaVelUserID, string horizonUserID)
        {
            try
            {
                var storage = new RegistryStorage(OLD_STORAGE_ROOT_PATH);
                string userPath = RegistryUtility.GetSubKeyInProfile(string.Empty, welvaVelUserID);

                var profiles = new List<Profile>();
                foreach (string profileId in storage.GetSubKeyNames(userPath))
                {
                    IList<IProfileSingleModule> modules = RegistryUtility.GetAllModules(Path.Combine(userPath, profileId), storage);
                    profiles.Add(new Profile(profileId, modules));
                }

                var userProperties = new Dictionary<string, object>();
                foreach (string valueName in storage.GetValueNames(userPath))
                {
                    userProperties[valueName] = storage.GetValue(userPath, valueName);
                }

                LoggingUtility.LogInfo($"ProfilesUtilities: migrating {profiles.Count} profiles");
                var userProfiles = new UserProfiles(horizonUserID, profiles) { UserLevelProfileProperties = userProperties };
                return new FileHandler().ImortUserProfileForSingleUser(userProfiles);
            }
            catch (Exception e)
            {
                LoggingUtility.LogError("ProfilesUtilities: migration failed " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// In each profile of the user, a module whose name equals ACCHEADSET_MODULE_NAME only when
        /// case is ignored (e.g. "AccHeadset") is folded into the "AccHeadSet" module: features the
        /// latter lacks are moved over, and the variant module is removed. Without an "AccHeadSet"
        /// module, the variant is renamed. Changed profiles are written back.
        /// </summary>
        public static bool MigrateCaseAccHeadsetIntoCaseAccHeadSet(string horizonUserID, IProfileProvider profileProvider)
        {
            try
            {
                UserProfiles userProfiles = profileProvider.GetAllProfiles(horizonUserID);
                bool result = true;
                foreach (Profile profile in userProfiles?.Profiles ?? new List<Profile>())
                {
                    if (MergeHeadsetModules(profile))
                    {
                        result &= profileProvider.UpdateProfile(horizonUserID, profile);
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                LoggingUtility.LogError("ProfilesUtilities: headset merge failed " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true when the profile was changed.
        /// </summary>
        internal static bool MergeHeadsetModules(Profile profile)
        {
            if (profile?.ProfileModules == null)
            {
                return false;
            }

            List<IProfileSingleModule> variants = profile.ProfileModules
                .Where(m => m.Module != ACCHEADSET_MODULE_NAME && string.Equals(m.Module, ACCHEADSET_MODULE_NAME, StringComparison.OrdinalIgnoreCase))
                .ToList();
            if (variants.Count == 0)
            {
                return false;
            }

            IProfileSingleModule target = profile.ProfileModules.FirstOrDefault(m => m.Module == ACCHEADSET_MODULE_NAME);
            foreach (IProfileSingleModule variant in variants)
            {
                if (target == null)
                {
                    variant.Module = ACCHEADSET_MODULE_NAME;
                    target = variant;
                    continue;
                }

                if (target.ModuleValues == null)
                {
                    target.ModuleValues = new List<IModuleFeature>();
                }
                var targetFeatures = new HashSet<string>(target.ModuleValues.Select(f => f.Feature), StringComparer.OrdinalIgnoreCase);
                foreach (IModuleFeature feature in variant.ModuleValues ?? new List<IModuleFeature>())
                {
                    if (targetFeatures.Add(feature.Feature))
                    {
                        target.ModuleValues.Add(feature);
                    }
                }
                profile.ProfileModules.Remove(variant);
            }
            return true;
        }
    }
}
