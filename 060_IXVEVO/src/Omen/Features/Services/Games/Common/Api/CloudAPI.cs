/*
 * Static HTTP client for the games cloud endpoints. Each public method builds an
 * HttpRequestBuilder through the private device-request helpers, adds its endpoint-specific
 * headers, then runs a synchronous HttpRequestHelper call, mostly inside Task.Run. A non-OK status
 * or an exception is logged and turned into null or an empty list. Every request gets the same
 * base: endpoint and version from an OCCCloudUrl, a JSON content type, the OCC error handler and
 * logger, and Isen-Id, Version and optional DeviceId headers. The lookup and metadata calls take
 * an IAuthorizationProvider from the caller; the app-list and Steam calls build their auth from
 * OCCAuthProvider and OCCCommonStore.
 */
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Common.Api
{
    public class CloudAPI
    {
        /// <summary>
        /// Header names sent with the metadata requests. CHINESE_LANGUAGE_CODE is compared with the
        /// current culture's two-letter ISO language name.
        /// </summary>
        private const string X_API_KEY = "x-api-key";
        private const string LANGUAGE = "language";
        private const string COUNTRY = "country";
        private const string CHINESE_LANGUAGE_CODE = "zh";

        #region Http request helpers 

        /// <summary>
        /// Reads the device id from a new OCCCommonStore, so the request carries a DeviceId header
        /// whenever the store has one.
        /// </summary>
        private static HttpRequestBuilder CreateDefaultDeviceHttpRequest(OCCCloudUrl url)
        {
            var store = new OCCCommonStore();
            return CreateDefaultDeviceHttpRequest(url, store.DeviceId);
        }

        /// <summary>
        /// One OCCAuthProvider instance serves both as the request's auth provider and as the
        /// source of the Isen-Id header value.
        /// </summary>
        private static HttpRequestBuilder CreateDefaultDeviceHttpRequest(OCCCloudUrl url, string deviceId)
        {
            var authProvider = new OCCAuthProvider();
            return PrepareDeviceRequestBuilder(url, authProvider, authProvider.UserId, deviceId);
        }

        /// <summary>
        /// deviceId defaults to empty, which means no DeviceId header is added; an empty isenId
        /// still sends an Isen-Id header with an empty value.
        /// </summary>
        private static HttpRequestBuilder PrepareDeviceRequestBuilder(OCCCloudUrl url, IAuthorizationProvider authorizationProvider, string isenId, string deviceId = "")
        {
            var request = new HttpRequestBuilder
            {
                Endpoint = url.URL,
                AuthProvider = authorizationProvider,
                ContentType = "application/json",
                ErrorHandler = new OCCHttpErrorResponseHandler(),
                Logger = new OmenHttpLogger()
            };
            // Assigns a new header collection, so callers must add their own headers after this
            // method returns.
            request.Headers = new WebHeaderCollection
            {
                { "Isen-Id", isenId },
                { "Version", url.Version }
            };
            if (!string.IsNullOrEmpty(deviceId))
            {
                // WebHeaderCollection.Add(string) splits at the first colon, so "DeviceId:abc"
                // adds header DeviceId with value abc.
                request.Headers.Add(string.Format("DeviceId:{0}", deviceId));
            }

            return request;
        }

        #endregion

        #region endpoint http requests

        /// <summary>
        /// Used for sending a list of App objects to the gameList endpoint to be mapped for the String app type
        /// to the internally defined App type.
        /// </summary>
        public static async Task<GamesResponse> PostAppListToGetGameList(List<IXVEVO.Omen.Features.Services.Games.Common.GameList.App> games, IAuthorizationProvider authorizationProvider)
        {
            // Returns null both on a non-OK status and on any exception, so callers must
            // null-check the result.
            try
            {
                return await Task.Run(() =>
                {
                    var request = PrepareDeviceRequestBuilder(CloudUrlStore.GameCloudUrl, authorizationProvider, "");
                    request.Headers.Add("Country", FeatureToggle.Instance.GetCountryCodeSync());
                    request.Headers.Add("Accept-Encoding", "gzip");

                    // Map the app list with the game's name, id, and app type.
                    var data = from g in games
                                   select new
                                   {
                                       name = g.FriendlyName,
                                       id = g.ID,
                                       type = g.AppType
                                   };

                    HttpStatusCode statusCode;
                    // The LINQ query is enumerated by the serializer here, giving a JSON array
                    // such as [{"name":"X","id":"1","type":"..."}] with one object per app.
                    var response = HttpRequestHelper.PostData<GamesResponse>(request, JsonConvert.SerializeObject(data), out statusCode);

                    // PostData reports the status through the out parameter; on any status other
                    // than 200, the parsed response is discarded.
                    if (statusCode != HttpStatusCode.OK)
                    {
                        OMENEventSource.Log.Info(string.Format("{0}::{1} - {2}", nameof(CloudAPI), nameof(PostAppListToGetGameList), string.Format("Failed to get gameList from cloud {0}", statusCode)));
                        return null;
                    }

                    return response;
                });
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.LogException(ex);
                return null;
            }
        }
        
        public static async Task<List<GameList.App>> GetGeForceNowGamesListAsync(IAuthorizationProvider authorizationProvider)
        {
            // Sends the same headers as PostAppListToGetGameList. Task.FromResult only wraps a
            // result that is already computed, so the request blocks the calling thread, and
            // exceptions reach the caller through the returned task. A non-OK status yields an
            // empty list.
            var request = PrepareDeviceRequestBuilder(CloudUrlStore.GeForceNowCloudUrl, authorizationProvider, "");
            request.Headers.Add("Country", FeatureToggle.Instance.GetCountryCodeSync());
            request.Headers.Add("Accept-Encoding", "gzip");
            HttpStatusCode statusCode = HttpStatusCode.Unused;
            var response = await Task.FromResult(HttpRequestHelper.GetData<List<GameList.App>>(request, out statusCode));
            if (statusCode != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info(string.Format("{0}::{1} - {2}", nameof(CloudAPI), nameof(GetGeForceNowGamesListAsync), string.Format("Failed to get gameList from cloud {0}", statusCode)));
                return new List<GameList.App>();
            }

            return response;
        }

        public static async Task<List<GameData>> GetGamesMetadata(List<string> gameIds, IAuthorizationProvider authorizationProvider)
        {
            try
            {
                return await Task.Run(() =>
                {
                    // The default builder sets Isen-Id from OCCAuthProvider and DeviceId from the
                    // store. The next line replaces only the auth provider, so Isen-Id keeps the
                    // OCC user id.
                    var request = CreateDefaultDeviceHttpRequest(CloudUrlStore.GameMetadataUrl);
                    request.AuthProvider = authorizationProvider;
                    // The caller's token is sent both through the auth provider and as the
                    // x-api-key header.
                    request.Headers.Add(X_API_KEY, authorizationProvider.GetToken());
                    request.Headers.Add(LANGUAGE, LanguageUtil.GetSupportedLanguageCodeForWELVAVEL());
                    // Unlike the two sibling metadata methods, the country here is remapped for
                    // Chinese cultures by GetCountryCodeBasedOnLanguage.
                    request.Headers.Add(COUNTRY, GetCountryCodeBasedOnLanguage());

                    OMENEventSource.Log.Info("CloudAPI::GetGamesMetadata: Header fields :x-api-key: [redacted]");
                    var response = HttpRequestHelper.PostData<List<GameData>>(request, JsonConvert.SerializeObject(gameIds), out var statusCode);

                    // A non-OK status yields an empty list, but an exception yields null, so
                    // callers see two different failure shapes.
                    if (statusCode != HttpStatusCode.OK)
                    {
                        OMENEventSource.Log.Info(string.Format("{0}::{1} - {2}", nameof(CloudAPI), nameof(GetGamesMetadata), string.Format("Failed to get game metadata from cloud {0}", statusCode)));
                        return new List<GameData>();
                    }

                    return response;
                });
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// For games metadata API, chinese games are stored and served from CN and not HK
        /// </summary>
        private static string GetCountryCodeBasedOnLanguage()
        {
            // Uses the current thread's culture, not the UI culture. For example, zh-TW gives
            // "zh", which sends "CN"; en-GB falls through to the feature-toggle country.
            var countryCode = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName == CHINESE_LANGUAGE_CODE 
                            ? "CN" 
                            : FeatureToggle.Instance.GetCountryCodeSync();

            return countryCode;
        }

        /// <summary>
        /// Builds the same request as GetGamesMetadata, except that the country is not remapped. It
        /// also differs in the response type and returns null on a non-OK status.
        /// </summary>
        public static async Task<List<GameDataWithPlatformList>> GetGamesMetadataAsGameDataWithPlatformList(List<string> gameIds, IAuthorizationProvider authorizationProvider)
        {
            try
            {
                return await Task.Run(() =>
                {
                    var request = CreateDefaultDeviceHttpRequest(CloudUrlStore.GameMetadataUrl);
                    request.AuthProvider = authorizationProvider;
                    request.Headers.Add(X_API_KEY, authorizationProvider.GetToken());
                    request.Headers.Add(LANGUAGE, LanguageUtil.GetSupportedLanguageCodeForWELVAVEL());
                    request.Headers.Add(COUNTRY, FeatureToggle.Instance.GetCountryCodeSync());

                    OMENEventSource.Log.Info("CloudAPI::GetGamesMetadataAsGameDataWithPlatformList: Header fields :x-api-key: [redacted]");
                    var response = HttpRequestHelper.PostData<List<GameDataWithPlatformList>>(request, JsonConvert.SerializeObject(gameIds), out var statusCode);

                    if (statusCode != HttpStatusCode.OK)
                    {
                        OMENEventSource.Log.Info(string.Format("{0}::{1} - {2}", nameof(CloudAPI), nameof(GetGamesMetadataAsGameDataWithPlatformList), string.Format("Failed to get game metadata from cloud {0}", statusCode)));
                        return null;
                    }

                    return response;
                });
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.LogException(ex);
                return null;
            }
        }
        
        /// <summary>
        /// A third metadata variant that differs only in the deserialized response type. It returns
        /// null on both failure paths.
        /// </summary>
        public static async Task<List<GameDataWithAdditionalPlatformInformation>> GetGamesMetadataAsGameDataExtended(List<string> gameIds, IAuthorizationProvider authorizationProvider)
        {
            try
            {
                return await Task.Run(() =>
                {
                    var request = CreateDefaultDeviceHttpRequest(CloudUrlStore.GameMetadataUrl);
                    request.AuthProvider = authorizationProvider;
                    request.Headers.Add(X_API_KEY, authorizationProvider.GetToken());
                    request.Headers.Add(LANGUAGE, LanguageUtil.GetSupportedLanguageCodeForWELVAVEL());
                    request.Headers.Add(COUNTRY, FeatureToggle.Instance.GetCountryCodeSync());

                    OMENEventSource.Log.Info("CloudAPI::GetGamesMetadataAsGameDataExtended: Header fields :x-api-key: [redacted]");
                    var response = HttpRequestHelper.PostData<List<GameDataWithAdditionalPlatformInformation>>(request, JsonConvert.SerializeObject(gameIds), out var statusCode);

                    if (statusCode != HttpStatusCode.OK)
                    {
                        OMENEventSource.Log.Info(string.Format("{0}::{1} - {2}", nameof(CloudAPI), nameof(GetGamesMetadataAsGameDataExtended), string.Format("Failed to get game metadata from cloud {0}", statusCode)));
                        return null;
                    }

                    return response;
                });
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.LogException(ex);
                return null;
            }
        }

        #endregion endpoint http requests

        #region Old GameList Api

        public static async Task<List<GameList.App>> GetAppListV3(string optParams = "")
        {
            // The try/catch sits inside Task.Run, so any exception is logged and turned into a
            // null result instead of faulting the task.
            return await Task.Run(() =>
            {
                try
                {
                    var appListUrl = CloudUrlStore.AppListUrlForHost;

                    // Appends currentTimestamp=<seconds since epoch> to the URL of the OCCCloudUrl
                    // that AppListUrlForHost returned, so each request URL carries a new value.
                    appListUrl.URL += $"?currentTimestamp={DateTimeUtil.GetCurrentSecondSinceEpochNow()}";
                    // The status code from DownloadType is ignored; whatever DownloadType returns
                    // is passed back as the result.
                    return HttpRequestHelper.DownloadType<List<GameList.App>>(CreateDefaultDeviceHttpRequest(appListUrl), out var statusCode);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.LogException(ex);
                    return null;
                }
            });
        }

        #endregion

        #region GameLauncher and iSEN Accounts
        /// <summary>
        /// Download Icon from server
        /// </summary>
        internal static async Task<bool> DownloadIconHelper(IAuthorizationProvider authorizationProvider, IOCCCommonStore store, OCCCloudUrl isenUrl, string isenId, string iconId)
        {
            // store.SelectedHost is passed in the deviceId slot, so it goes out as the DeviceId
            // header when it is non-empty.
            HttpRequestBuilder request = PrepareDeviceRequestBuilder(isenUrl, authorizationProvider, isenId, store.SelectedHost);
            // Overrides the builder's default content type with a value that ends in a semicolon.
            request.ContentType = "application/json;";

            // DownloadIconFromServer gets the store's remote icon cache path and the icon id; a
            // false result is logged as an error and returned.
            if (!await HttpRequestHelper.DownloadIconFromServer(request, store.RemoteIconCachePath, iconId))
            {
                OMENEventSource.Log.Error($"Could not download file {iconId}");
                return false;
            }

            OMENEventSource.Log.Info($"Downloaded file {iconId}");

            return true;
        }
        #endregion GameLauncher and iSEN Accounts

        /// <summary>
        /// Get steam games
        /// </summary>
        public static async Task<List<GameNamesAndPlatformID>> GetSteamGames(string steamID)
        {
            try
            {
                return await Task.Run(() =>
                {
                    var store = new OCCCommonStore();
                    var gameListURL = store.GetGameListURL;

                    // For example, steamID 123 produces the query ?platformID=123&platform=steam.
                    gameListURL.URL += $"?platformID={steamID}&platform=steam";

                    var response = HttpRequestHelper.GetData<List<GameNamesAndPlatformID>>(CreateDefaultDeviceHttpRequest(gameListURL), out var statusCode);

                    if (statusCode != HttpStatusCode.OK)
                    {
                        OMENEventSource.Log.Info(string.Format("{0}::{1} - {2}", nameof(CloudAPI), nameof(GetSteamGames), string.Format("Failed to get game list data from steam {0}", statusCode)));
                        return null;
                    }

                    // A 200 status with no parsed body yields an empty list, while a non-OK status
                    // yields null.
                    return response ?? new List<GameNamesAndPlatformID>();
                });
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.LogException(ex);
                return null;
            }
        }
    }
}
