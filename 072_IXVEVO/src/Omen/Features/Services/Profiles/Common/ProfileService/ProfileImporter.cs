/*
 * Merges a list of cloud profiles into local storage and fetches their images when needed, then
 * sends one notification when done. Each cloud profile not listed as locally deleted imports
 * itself through the given provider. Its icon timestamp is then compared with a snapshot of the
 * local profiles taken before the loop.
 */
namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles;
    using IXVEVO.Omen.Features.Services.Profiles.Common.CloudService;
    using IXVEVO.Omen.Logger;
    using Ixvevo.Omen.SDKs;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;


    /// <summary>
    /// Profile importer.
    /// </summary>
    public static class ProfileImporter
    {
        /// <summary>
        /// Import profile, If exists - update.
        /// </summary>
        /// <param name="cloudProfiles">List of cloud profiles.</param>
        /// <param name="profileCloudApi">API for cloud profiles.</param>
        /// <param name="locallyDeletedProfiles">List of locally deleted profiles.</param>
        /// <param name="profileProvider">Profile provider.</param>
        /// <returns>Task of the import.</returns>
        public static async Task Import(List<CloudProfile> cloudProfiles, IProfileCloudApi profileCloudApi, List<string> locallyDeletedProfiles, IProfileProvider profileProvider = null)
        {
            // Without a provider, one is built with the default file name and folder, which also
            // resets the shared LocalProfileProvider.
            if (profileProvider == null)
            {
                profileProvider = ProfileFactory.CreateProfileProvider();
            }

            StackTrace stack = new StackTrace();
            OMENEventSource.Log.Info("Import list of profiles" + stack.GetFrame(1).GetMethod().Name);


            List<IProfile> localProfiles = ProfileManager.Instance.GetAllProfiles();

            // ToDictionary throws if two local profiles share an Id. The snapshot holds the
            // timestamps as they were before any import in this call.
            Dictionary<string, IProfile> profilesMap = localProfiles.ToDictionary(x => x.Id, x => x);

            foreach (CloudProfile cloudProfile in cloudProfiles)
            {
                if (locallyDeletedProfiles.Contains(cloudProfile.ProfileId))
                {
                    continue;
                }
                // Import runs even for deleted cloud profiles and for "Macros"; only the image
                // download below is filtered.
                Import(cloudProfile, profileProvider);

                profilesMap.TryGetValue(cloudProfile.ProfileId, out var localProfile);
                if (!cloudProfile.ProfileId.Equals("Macros") && !cloudProfile.Deleted)
                {
                    if (localProfile != null)
                    {
                        // A download happens only when the local timestamp is strictly older:
                        // local 5, cloud 7 downloads; local 7, cloud 7 skips. A profile missing
                        // from the snapshot always downloads.
                        if (!(localProfile.IconChangeTimestamp < cloudProfile.IconChangeTimestamp))
                        {
                            continue;
                        }

                    }
                    // Each download is awaited before the next profile is handled.
                    await profileCloudApi.DownloadProfileImage(cloudProfile.ProfileId).ConfigureAwait(continueOnCapturedContext: false);
                }


            }

            // Sent once after the loop, with an empty string.
            ProfileManager.SendProfileImportedToFg(string.Empty);

        }

        internal static void Import(CloudProfile cloudProfile, IProfileProvider profileProvider)
        {
            OMENEventSource.Log.Info("Import profile by Id " + cloudProfile.ProfileId);

            cloudProfile.ImportProfile(profileProvider);
        }
    }
}
