/*
 * Static helpers that call the game cloud service over HTTP. Every request is built by
 * PrepareDeviceRequestBuilder, which sets the endpoint, auth provider, JSON content type, error
 * handler, logger, and the Isen-Id and Version headers; each public or internal call then adds its
 * own headers or path. The blocking HttpRequestHelper calls run on the thread pool through
 * Task.Run. The game-list, metadata and app-list calls log exceptions and return null rather than
 * throwing, while GetIconsList turns a non-OK status into an empty list. The icon calls share one
 * endpoint that is rebuilt from the store's base URL on every access.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.GamesCommonLib.GameList;
using Newtonsoft.Json;

namespace IXVEVO.Omen.GamesCommonLib.Api
{
    public class CloudAPI
    {

        /// <summary>
        /// Header names added only by GetGamesMetadata.
        /// </summary>
        private const string X_API_KEY = "x-api-key";
        private const string LANGUAGE = "language";
        private const string COUNTRY = "country";

        /// <summary>
        /// Takes the device ID from a newly created common store, so the DeviceId header carries
        /// whatever that store holds at call time.
        /// </summary>
        private static HttpRequestBuilder CreateDefaultDeviceHttpRequest(OCCCloudUrl url)
        {
            var commonStore = new OCCCommonStore();
            return CreateDefaultDeviceHttpRequest(url, commonStore.DeviceId);
        }

        /// <summary>
        /// A new OCCAuthProvider serves both as the request's auth provider and, through its
        /// UserId, as the Isen-Id header value.
        /// </summary>
        private static HttpRequestBuilder CreateDefaultDeviceHttpRequest(OCCCloudUrl url, string deviceId)
        {
            var authorizationProvider = new OCCAuthProvider();
            return PrepareDeviceRequestBuilder(url, authorizationProvider, authorizationProvider.UserId, deviceId);
        }

        /// <summary>
        /// Shared base for every request here. deviceId defaults to empty, and an empty or null
        /// value leaves the DeviceId header off entirely, as in the game-list lookup. Callers may
        /// still change Endpoint, ContentType or Headers on the returned builder.
        /// </summary>
        private static HttpRequestBuilder PrepareDeviceRequestBuilder(OCCCloudUrl url, IAuthorizationProvider authorizationProvider, string isenId, string deviceId = "")
        {
            var requestBuilder = new HttpRequestBuilder
            {
                Endpoint = url.URL,
                AuthProvider = authorizationProvider,
                ContentType = "application/json",
                ErrorHandler = new OCCHttpErrorResponseHandler(),
                Logger = new ValvaraHttpLogger()
            };
            requestBuilder.Headers = new WebHeaderCollection()
                {
                    {"Isen-Id", isenId},
                    {"Version", url.Version}
                };

            if (!string.IsNullOrEmpty(deviceId))
            {
                // WebHeaderCollection.Add(string) takes a single "name:value" line, so this
                // produces a DeviceId header holding the given ID.
                requestBuilder.Headers.Add("DeviceId:" + deviceId);
            }

            return requestBuilder;
        }

        /// <summary>
        /// Posts the app list as JSON with an empty Isen-Id and no DeviceId header. A non-OK status
        /// and an exception both give null, so callers can't tell them apart from the result; only
        /// the log line differs.
        /// </summary>
        public static async Task<GamesResponse> PostAppListToGetGameList(List<App> games, IAuthorizationProvider authorizationProvider)
        {
            try
            {
                var response = await Task.Run(() =>
                {
                    var result = HttpRequestHelper.PostData<GamesResponse>(
                        PrepareDeviceRequestBuilder(CloudUrlStore.GameCloudUrl, authorizationProvider, string.Empty), 
                        JsonConvert.SerializeObject(games), 
                        out HttpStatusCode status
                    );

                    if (status != HttpStatusCode.OK)
                    {
                        OMENEventSource.Log.Info($"Failed to get gameList from cloud {status}");
                        return null;
                    }

                    return result;
                }
                );

                return response;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("PostAppListToGetGameList Exception: " + ex.Message);
                return null;
            }
        }
        
        /// <summary>
        /// Get games metadata for given ids
        /// </summary>
        public static async Task<List<GameData>> GetGamesMetadata(List<string> gameIds, IAuthorizationProvider authorizationProvider)
        {
            try
            {
                var result = await Task.Run(() =>
                {
                    // The request authenticates with the default OCCAuthProvider; the supplied
                    // provider only contributes its token, which is sent as the x-api-key header.
                    var requestBuilder = CreateDefaultDeviceHttpRequest(CloudUrlStore.GameMetadataUrl);
                    requestBuilder.Headers.Add(X_API_KEY, authorizationProvider.GetToken());
                    // Language and country are read at call time from the language utility and the
                    // feature-toggle country code.
                    requestBuilder.Headers.Add(LANGUAGE, LanguageUtil.GetSupportedLanguageCodeForWELVAVEL());
                    requestBuilder.Headers.Add(COUNTRY, FeatureToggle.Instance.GetCountryCodeSync());
                    
                    var response = HttpRequestHelper.PostData<List<GameData>>(
                        requestBuilder,
                        JsonConvert.SerializeObject(gameIds),
                        out HttpStatusCode status
                    );

                    // A non-OK status returns null, the same result as an exception in the catch
                    // below.
                    if (status != HttpStatusCode.OK)
                    {
                        OMENEventSource.Log.Info($"Failed to get game metadata from cloud {status}");
                        return null;
                    }

                    return response;
                }
                );

                return result;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("GetGamesMetadata Exception: " + ex.Message);
                return null;
            }
        }

        public static async Task<List<App>> GetAppListV3(string optParams = "")
        {
            return await Task.Run(() =>
            {
                try
                {
                    var urlObject = CloudUrlStore.AppListUrlForHost;
                    // Appends the current seconds-since-epoch as a currentTimestamp query
                    // parameter, so the URL differs from one second to the next.
                    urlObject.URL = urlObject.URL + "?currentTimestamp=" + DateTimeUtil.GetCurrentSecondSinceEpochNow();

                    // The status code is discarded, so the result is whatever DownloadType returns
                    // for any status; exceptions fall to the catch inside the task.
                    return HttpRequestHelper.DownloadType<List<App>>(CreateDefaultDeviceHttpRequest(urlObject), out HttpStatusCode _);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetAppListV3 Exception: " + ex.Message);
                    return null;
                }
            });

        }

        // Stand-in address: the tree names the icon store but not its endpoint.
        private static OCCCloudUrl IconsUrl => new OCCCloudUrl() { URL = $"{new OCCCommonStore().BaseUrl}/api/content/icons", Version = "1" };

        /// <summary>
        /// File names of the icons on the cloud; empty when the list cannot be read.
        /// </summary>
        internal static Task<List<string>> GetIconsList()
        {
            return Task.Run(() =>
            {
                // Exceptions from GetData are not caught here and surface through the returned
                // task; a non-OK status or a null body gives an empty list.
                var icons = HttpRequestHelper.GetData<List<string>>(CreateDefaultDeviceHttpRequest(IconsUrl), out HttpStatusCode status);
                return status == HttpStatusCode.OK && icons != null ? icons : new List<string>();
            });
        }

        internal static Task<bool> UploadFilesToServer(List<string> filePaths)
        {
            // Uploads go to the icons endpoint with the default device headers, and the helper's
            // task is returned unchanged.
            return HttpRequestHelper.UploadFilesToServer(CreateDefaultDeviceHttpRequest(IconsUrl), filePaths);
        }

        internal static Task<bool> GetIcon(IAuthorizationProvider authorizationProvider, string isenId, string iconId)
        {
            // The cache path and host come from a newly created common store.
            return DownloadIconHelper(authorizationProvider, new OCCCommonStore(), IconsUrl, isenId, iconId);
        }

        internal static Task DeleteIconFromServer(string fileName)
        {
            var requestBuilder = CreateDefaultDeviceHttpRequest(IconsUrl);
            // The file name is escaped as a single path segment, e.g. "my icon.png" is appended as
            // "/my%20icon.png".
            requestBuilder.Endpoint = requestBuilder.Endpoint + "/" + Uri.EscapeDataString(fileName);
            return Task.Run(() => HttpRequestHelper.DeleteData(requestBuilder));
        }

        /// <summary>
        /// Downloads one icon into the store's RemoteIconCachePath. The store's SelectedHost is
        /// passed where a device ID goes, so it is sent as the DeviceId header, and an empty host
        /// leaves that header off. Returns false and logs an error when the download reports
        /// failure.
        /// </summary>
        internal static async Task<bool> DownloadIconHelper(IAuthorizationProvider authorizationProvider, IOCCCommonStore store, OCCCloudUrl isenUrl,
            string isenId, string iconId)
        {
            var requestBuilder = PrepareDeviceRequestBuilder(isenUrl, authorizationProvider, isenId, store.SelectedHost);
            // Replaces the builder's JSON content type with a variant that ends in a semicolon.
            requestBuilder.ContentType = "application/json;";

            var downloadStatus = await HttpRequestHelper.DownloadIconFromServer(requestBuilder, store.RemoteIconCachePath, iconId);

            if (downloadStatus == false)
            {
                OMENEventSource.Log.Error($@"Could not download file {iconId}");
                return false;
            }
            OMENEventSource.Log.Info($@"Downloaded file {iconId}");
            return true;
        }
    }
}
