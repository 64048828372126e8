/*
 * Builds the cloud profile API addresses from the common store's BaseUrl, each tagged with version
 * "1". BaseUrl is read on every call, so a changed store value is picked up by the next URL built.
 */
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudService
{
    internal class ProfileUrls
    {
        // Backing value
        private readonly IOCCCommonStore _commonStore;

        public ProfileUrls(IOCCCommonStore store)
        {
            _commonStore = store;
        }

        // Image get url
        public virtual OCCCloudUrl GetProfileImageUrl(string profileId)
        {
            // The profile id is appended as given, with no escaping.
            return new OCCCloudUrl()
            {
                URL = _commonStore.BaseUrl + "/api/profile/" + profileId + "/image",
                Version = "1",
            };
        }

        // Images get url
        public virtual OCCCloudUrl GetAllProfileImagesUrl()
        {
            return new OCCCloudUrl()
            {
                URL = _commonStore.BaseUrl + "/api/profile/all/images",
                Version = "1",
            };
        }

        // Image post url
        public virtual OCCCloudUrl PostProfileImagesUrl(long imageTimeStamp)
        {
            // The image timestamp goes into the query string in its decimal form.
            return new OCCCloudUrl()
            {
                URL = string.Format("{0}/api/profile/image?timeImageUpdated={1}", _commonStore.BaseUrl, imageTimeStamp),
                Version = "1",
            };
        }

        // Delete profile url
        public virtual OCCCloudUrl DeleteProfileUrl(string profileId)
        {
            // Same path as the single profile image URL, without the "/image" suffix.
            return new OCCCloudUrl()
            {
                URL = _commonStore.BaseUrl + "/api/profile/" + profileId,
                Version = "1",
            };
        }

        // Delete profile feature url
        public virtual OCCCloudUrl DeleteProfileFeatureUrl()
        {
            return new OCCCloudUrl()
            {
                URL = _commonStore.BaseUrl + "/api/profile/feature",
                Version = "1",
            };
        }

        // Post profile url
        public virtual OCCCloudUrl PostProfileUrl()
        {
            // PostProfileUrl and GetProfileUrl build the same address; only the HTTP method the
            // caller uses tells them apart.
            return new OCCCloudUrl()
            {
                URL = _commonStore.BaseUrl + "/api/profile",
                Version = "1",
            };
        }

        // Get profile url
        public virtual OCCCloudUrl GetProfileUrl()
        {
            return new OCCCloudUrl()
            {
                URL = _commonStore.BaseUrl + "/api/profile",
                Version = "1",
            };
        }
    }
}
