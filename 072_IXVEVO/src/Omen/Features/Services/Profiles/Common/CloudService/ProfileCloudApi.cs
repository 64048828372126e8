using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudService
{
    /// <summary>
    /// Cloud client for profile sync, on the endpoints of ProfileUrls. Every call catches its own
    /// failures and reports them as false, null or a non-success status code.
    /// </summary>
    public class ProfileCloudApi : IProfileCloudApi
    {
        private readonly IAuthorizationProvider _authorizationProvider;
        private readonly ProfileUrls _profileUrls;
        private readonly CloudApi _cloudApi;

        public ProfileCloudApi(IAuthorizationProvider authProvider, IOCCCommonStore store)
        {
            _authorizationProvider = authProvider;
            _profileUrls = new ProfileUrls(store);
            // Only used to build requests with the common Version and Isen-Id headers.
            _cloudApi = new CloudApi(authProvider, store);
        }

        /// <summary>
        /// Downloads all cloud profiles of the signed-in user; null when the request fails.
        /// </summary>
        public virtual Task<List<CloudProfile>> GetProfiles()
        {
            return Task.Run(() =>
            {
                try
                {
                    var builder = CreateBuilder(_profileUrls.GetProfileUrl());
                    var profiles = HttpRequestHelper.GetData<List<CloudProfile>>(builder, out HttpStatusCode statusCode);
                    this.LogInfo($"ProfileCloudApi GetProfiles status: {statusCode}");
                    return statusCode == HttpStatusCode.OK ? (profiles ?? new List<CloudProfile>()) : null;
                }
                catch (Exception ex)
                {
                    this.LogError("ProfileCloudApi GetProfiles: " + ex.Message);
                    return null;
                }
            });
        }

        /// <summary>
        /// Uploads the given profiles; true when the server accepted them.
        /// </summary>
        public virtual Task<bool> PostProfiles(List<CloudProfile> profiles)
        {
            return Task.Run(() =>
            {
                try
                {
                    var builder = CreateBuilder(_profileUrls.PostProfileUrl());
                    var statusCode = HttpRequestHelper.PostData(builder, JsonConvert.SerializeObject(profiles));
                    this.LogInfo($"ProfileCloudApi PostProfiles status: {statusCode}");
                    return IsSuccess(statusCode);
                }
                catch (Exception ex)
                {
                    this.LogError("ProfileCloudApi PostProfiles: " + ex.Message);
                    return false;
                }
            });
        }

        /// <summary>
        /// Deletes one profile in the cloud; true when the server accepted it.
        /// </summary>
        public virtual Task<bool> DeleteProfile(string profileId)
        {
            return Task.Run(() =>
            {
                try
                {
                    var builder = CreateBuilder(_profileUrls.DeleteProfileUrl(profileId));
                    var statusCode = HttpRequestHelper.DeleteData(builder);
                    this.LogInfo($"ProfileCloudApi DeleteProfile status: {statusCode}");
                    return IsSuccess(statusCode);
                }
                catch (Exception ex)
                {
                    this.LogError("ProfileCloudApi DeleteProfile: " + ex.Message);
                    return false;
                }
            });
        }

        /// <summary>
        /// Deletes one feature (storage key) of a profile module in the cloud. The body is the
        /// profile in its cloud wire shape, holding only that feature, flagged deleted at the given
        /// time.
        /// </summary>
        public virtual Task<bool> DeleteProfileFeature(string module, string profileId, string feature, long timestamp)
        {
            return Task.Run(() =>
            {
                try
                {
                    var deletedValue = new CloudProfileValue(feature, new List<Dictionary<string, object>>
                    {
                        new Dictionary<string, object> { { CloudProfileHelper.CloudTimeLabel, timestamp } }
                    })
                    { Deleted = true };
                    var body = new CloudProfile(ProfileFactory.CreateCloudProfileStorage(string.Empty), profileId, ProfileStorageUtility.GetUserId())
                    {
                        CloudTimeStamp = timestamp,
                        ProfileModules = new List<ProfileSingleModule>
                        {
                            new ProfileSingleModule(module, null, null) { ModuleValues = new List<CloudProfileValue> { deletedValue } }
                        }
                    };
                    var builder = CreateBuilder(_profileUrls.DeleteProfileFeatureUrl());
                    var statusCode = HttpRequestHelper.DeleteData(builder, JsonConvert.SerializeObject(body));
                    this.LogInfo($"ProfileCloudApi DeleteProfileFeature status: {statusCode}");
                    return IsSuccess(statusCode);
                }
                catch (Exception ex)
                {
                    this.LogError("ProfileCloudApi DeleteProfileFeature: " + ex.Message);
                    return false;
                }
            });
        }

        /// <inheritdoc />
        public virtual async Task DownloadProfileImage(string profileId)
        {
            try
            {
                var imagePath = ProfileStorageUtility.GetProfileImagePath(profileId);
                Directory.CreateDirectory(Path.GetDirectoryName(imagePath));
                var builder = CreateBuilder(_profileUrls.GetProfileImageUrl(profileId));
                var statusCode = await HttpRequestHelper.DownloadSingleFileToDisk(builder, imagePath).ConfigureAwait(false);
                this.LogInfo($"ProfileCloudApi DownloadProfileImage status: {statusCode}");
            }
            catch (Exception ex)
            {
                this.LogError("ProfileCloudApi DownloadProfileImage: " + ex.Message);
            }
        }

        internal virtual HttpRequestBuilder CreateBuilder(OCCCloudUrl url)
        {
            return _cloudApi.CreateHttpRequestBuilder(url, _authorizationProvider, new OCCHttpErrorResponseHandler());
        }

        private static bool IsSuccess(HttpStatusCode statusCode)
        {
            return (int)statusCode >= 200 && (int)statusCode < 300;
        }
    }
}
