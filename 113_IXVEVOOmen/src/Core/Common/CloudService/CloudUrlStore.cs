using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// Cloud endpoints not held by OCCCommonStore. Each property builds a new OCCCloudUrl from the
    /// store's current base URLs on every get, so callers may change the returned URL. The paths
    /// are stand-ins: the tree names these endpoints but does not give their addresses.
    /// </summary>
    public static class CloudUrlStore
    {
        private static readonly OCCCommonStore _store = new OCCCommonStore();

        public static OCCCloudUrl ThirdPartyTempTokenUrl => new OCCCloudUrl() { URL = $"{_store.BaseUrl}/gamestream/api/session/thirdParty/tempToken", Version = "1" };

        public static OCCCloudUrl GameCloudUrl => new OCCCloudUrl() { URL = $"{_store.BaseUrl}/api/content/games", Version = "1" };

        public static OCCCloudUrl GeForceNowCloudUrl => new OCCCloudUrl() { URL = $"{_store.BaseUrl}/api/content/geforcenow", Version = "1" };

        public static OCCCloudUrl GameMetadataUrl => new OCCCloudUrl() { URL = $"{_store.MetadataBaseUrl}/games", Version = "1" };

        public static OCCCloudUrl AppListUrlForHost => new OCCCloudUrl() { URL = $"{_store.BaseUrl}/api/content/applist", Version = "1" };

        public static OCCCloudUrl UserMetadataUrl => new OCCCloudUrl() { URL = $"{_store.BaseUrl}/api/session/user/metadata", Version = "1" };
    }
}
