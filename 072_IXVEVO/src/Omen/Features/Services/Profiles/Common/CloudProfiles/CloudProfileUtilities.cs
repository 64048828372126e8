/*
 * Wraps the same profile data repository timestamp calls as CloudProfileHelper, together with its
 * dictionary timestamp lookup, as a standalone class. CloudProfile gives a fresh instance to each
 * ProfileSingleModule it builds from an SDK profile. The label matches the helper's, so both read
 * the same value dictionaries.
 */
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles.ProfileDatabase;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles
{
    public class CloudProfileUtilities
    {
        public static readonly string CloudTimeLabel = "cloudTimeUpdated";
        public readonly IProfileDataRepository _profileDataRepository;

        // DI constructor
        public CloudProfileUtilities(IProfileDataRepository profileDataRepository)
        {
            _profileDataRepository = profileDataRepository;
        }

        /// <summary>
        /// The default constructor uses the shared repository instance.
        /// </summary>
        public CloudProfileUtilities() : this(ProfileDataRepository.Instance) { }
        // Default is from storage
        public virtual long GetTimestampFromDb(string entry)
        {
            return _profileDataRepository.GetTimestamp(entry);
        }

        internal virtual void SetFeatureTimestampInDb(string id, long timestamp)
        {
            _profileDataRepository.AddProfileEntry(id, timestamp);
        }

        internal virtual void DeleteFeatureTimestampFromDb(string id)
        {
            _profileDataRepository.DeleteProfile(id);
        }

        internal virtual long GetProfileGreatestTimestampFromDb(string profileId)
        {
            return _profileDataRepository.GetGreatestTimestampForProfile(profileId);
        }

        public virtual long GetFeatureTimestampFromStorage(string featureName, Dictionary<string, object> featureValue)
        {
            // Returns -1 when the dictionary has no timestamp or holds it as a type other than
            // long.
            if (featureValue.TryGetValue(CloudTimeLabel, out object dateTimeObj) && dateTimeObj is long dateTime)
            {
                return dateTime;
            }
            return -1;
        }
    }
}
