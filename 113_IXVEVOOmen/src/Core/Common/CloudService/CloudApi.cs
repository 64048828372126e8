/*
 * Wraps the cloud REST endpoints the client calls: notification templates, user and toast
 * notifications, notification settings, state updates, deletes and analytics, home page content,
 * optional services, deals, a device authentication check, a temporary token and user metadata.
 * Most public methods build an HttpRequestBuilder through CreateDefaultHttpRequestBuilder, which
 * attaches the shared authorization provider and HTTP logger. They then send it through the
 * virtual DownloadInternal, PostInternal, PutInternal or DeleteInternal wrappers over
 * HttpRequestHelper, which serialize request bodies with Json.NET and report the HTTP status
 * through an out parameter. Most calls run inside Task.Run and turn failures into empty results, a
 * status code, false or null instead of throwing, and log errors or report them to
 * _appCenterProvider. Template fetch, notification delete and notification state update repeat
 * their request while ShouldRetry accepts the status.
 */
using IXVEVO.Omen.Core.Common.AppCenter;
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Analytics;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using System.Collections.ObjectModel;
using OmenNotification = IXVEVO.Omen.Core.Common.JSON.OmenNotification;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    public partial class CloudApi : ICloudApi
    {
        #region Fields

        /// <summary>
        /// Status code that GetListOfToastNotifications returns with an empty list when its request
        /// path throws, so callers see a failure code instead of an exception.
        /// </summary>
        private const int BAD_REQUEST_RESPONSE_CODE = 400;
        /// <summary>
        /// Upper bound on the retry counter checked by ShouldRetry; because the check is count
        /// &lt;= 3 after each increment, a request that keeps failing with a retryable status is
        /// sent four times in all.
        /// </summary>
        private const int MAX_TRIES = 3;
        private const string NOTIFICATION_GET_API_VERSION_ONE = "1";
        /// <summary>
        /// Sent as the Version header on the toast notification POST in
        /// GetListOfToastNotifications.
        /// </summary>
        private const string NOTIFICATION_POST_API_VERSION = "5";

        private readonly IAppCenterProvider _appCenterProvider;
        private readonly IAuthorizationProvider _authorizationProvider;
        private readonly IHttpLogger _httpLogger;
        private readonly IOCCCommonStore _store;

        /// <summary>
        /// Built only on the first access to Value, through the two-argument constructor, so it
        /// gets a new auth provider and store plus the default app-center provider and HTTP logger.
        /// </summary>
        private static readonly Lazy<CloudApi> _lazyStaticCloudApi = new Lazy<CloudApi>(() => new CloudApi(new OCCAuthProvider(), new OCCCommonStore()));

        #endregion

        #region Constructor

        /// <summary>
        /// Passes null for the app-center provider and HTTP logger, so the main constructor falls
        /// back to its default implementations.
        /// </summary>
        public CloudApi(IAuthorizationProvider authProvider, IOCCCommonStore store)
            : this(authProvider, store, null, null) { }

        /// <summary>
        /// authProvider and store are stored as given and used by every request builder; only the
        /// last two arguments get defaults when null.
        /// </summary>
        public CloudApi(IAuthorizationProvider authProvider, IOCCCommonStore store, IAppCenterProvider appCenterProvider, IHttpLogger httpLogger)
        {
            _authorizationProvider = authProvider;
            _store = store;
            _appCenterProvider = appCenterProvider ?? new AppCenterProvider();
            _httpLogger = httpLogger ?? new OmenHttpLogger();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get Notification Templates from CE server
        /// </summary>
        /// <returns></returns>
        public Task<(ObservableCollection<NotificationTemplates>, int)> GetNotificationsTemplate()
        {
            // Runs the blocking HTTP calls on a thread-pool thread so the caller can await the
            // result.
            return Task.Run(() =>
            {
                // Template requests send a fixed Version header of "1" instead of a version read
                // from the URL object.
                var httpBuilder = CreateDefaultHttpRequestBuilder(NotificationStore.NotificationTemplateUrl.URL, headers: new WebHeaderCollection
                    {
                        {"Version", "1" }
                    });

                int retryCount = 0;
                ObservableCollection<NotificationTemplates> result;
                HttpStatusCode statusCode;
                int code;
                // Inside this do-while, continue jumps straight to the ShouldRetry condition.
                // Example: a 503 on the first try raises retryCount to 1 and the request is sent
                // again; a 404 is not retryable, so the loop ends after one try.
                do
                {
                    result = DownloadInternal<ObservableCollection<NotificationTemplates>>(httpBuilder, out statusCode);
                    code = (int)statusCode;
                    this.LogInfo($"statusCode: {statusCode} retryCount: {retryCount}", nameof(GetNotificationsTemplate));

                    if (statusCode != HttpStatusCode.OK)
                    {
                        ++retryCount;
                        continue;
                    }

                    // Returns on the first OK response, even if the deserialized collection is
                    // null.
                    return (result, code);

                }
                while (ShouldRetry(ref statusCode, ref retryCount));

                // Reached only when retries run out or the status is not retryable; returns an
                // empty collection with the last status code so callers can still tell what
                // failed.
                return (new ObservableCollection<NotificationTemplates>(), code);
            });
        }

        /// <summary>
        /// Get Requester's Information from the CE server
        /// </summary>
        /// <returns></returns>
        public Task<(UserInfoResponse, int)> GetRequesterUserInfo(UserInfoRequest userInfoRequest)
        {
            return Task.Run(() =>
            {
                // Starts as NotImplemented, so with the friends feature toggled off the method
                // returns an empty UserInfoResponse with code 501 and sends no request.
                var statusCode = HttpStatusCode.NotImplemented;
                var result = new UserInfoResponse();
                if (FeatureToggle.Instance.ShouldEnableFriendsWidget())
                {
                    this.LogInfo("Friends Feature Enabled, fetch userinfo based on userid", nameof(GetRequesterUserInfo));
                    var httpBuilder = CreateDefaultHttpRequestBuilder(_store.GamerHandleAvatarInfoUrl.URL);
                    // A null deserialization result is replaced by an empty response, so callers
                    // never get a null object even on a failed POST.
                    result = PostInternal<UserInfoRequest, UserInfoResponse>(httpBuilder, out statusCode, userInfoRequest) ?? new UserInfoResponse();
                }
                int code = (int)statusCode;
                this.LogInfo($"StatusCode: {statusCode}", nameof(GetRequesterUserInfo));

                return (result, code);
            });
        }

        /// <summary>
        /// Get User Notifications from the CE server
        /// </summary>
        /// <returns></returns>
        public Task<UserNotificationResult> GetUserNotifications()
        {
            return Task.Run(() =>
            {
                var httpBuilder = CreateDefaultHttpRequestBuilder(NotificationStore.UserNotificationsUrl().URL);

                // A null body is replaced by an empty result, so the LastEvaluatedKey check below
                // cannot throw.
                var result = DownloadInternal<UserNotificationResult>(httpBuilder, out HttpStatusCode statusCode) ?? new UserNotificationResult();

                // Stores the paging key only when the server sent one, so an empty or missing key
                // leaves the previously stored key in place.
                if (!string.IsNullOrEmpty(result.LastEvaluatedKey))
                {
                    SetUserNotificationLastSeenKey(result.LastEvaluatedKey);
                }

                this.LogInfo($"StatusCode: {statusCode}", nameof(GetUserNotifications));

                return result;
            });
        }

        /// <summary>
        /// Virtual, so a subclass can replace the write to the static NotificationStore.
        /// </summary>
        internal virtual void SetUserNotificationLastSeenKey(string lastEvaluatedKey) => NotificationStore.UserNotificationLastSeenKey = lastEvaluatedKey;

        /// <summary>
        /// Get the toast notifications through CE server
        /// </summary>
        /// <returns></returns>
        public Task<(ObservableCollection<OmenNotification>, int)> GetListOfToastNotifications(NotificationRequestJson notificationRequestJson)
        {

            // The lambda is async because the analytics tracking call below is awaited; Task.Run
            // unwraps the inner task.
            return Task.Run(async () =>
            {
                this.LogInfo("Sending Query to Server...", nameof(GetListOfToastNotifications));

                try
                {
                    // Stays empty when analytics is disabled or reading the client ID throws, and
                    // it is still sent as the Cid header in both cases.
                    string cid = "";

                    this.LogInfo("FillJsonProperties...", nameof(GetListOfToastNotifications));
                    // Must run before PostInternal, because the request object is serialized at
                    // send time and NotificationStore fills its properties here.
                    FillJsonProperties(notificationRequestJson);

                    OCCCloudUrl notificationEndpoint = GetNotificationUrl();

                    this.LogInfo($"Preparing Request... ToastNotificationsUrl: {notificationEndpoint.URL}", nameof(GetListOfToastNotifications));

                    if (GetIsAnalyticsEnabled)
                    {
                        // A failure to read the client ID is only logged, so the notification
                        // request still goes out without a Cid.
                        try
                        {
                            cid = AnalyticsLocator.AnalyticsService.GetAgentClientID();
                        }
                        catch (Exception ex)
                        {
                            this.LogError("Error while trying to read CID : " + ex.Message, nameof(GetListOfToastNotifications));
                        }
                    }

                    HttpRequestBuilder httpRequestBuilder = CreateDefaultHttpRequestBuilder(notificationEndpoint.URL, headers: new WebHeaderCollection
                    {
                        {"Version", NOTIFICATION_POST_API_VERSION },
                        {"AnnoymousCid", NotificationStore.AnonymousCid},
                        {"Cid", cid }
                    });

                    // A null deserialization result becomes an empty collection, so response.Count
                    // below is safe.
                    var response = PostInternal<NotificationRequestJson, ObservableCollection<OmenNotification>>(httpRequestBuilder, out HttpStatusCode statusCode, notificationRequestJson)
                        ?? new ObservableCollection<OmenNotification>();

                    int responseCode = (int)statusCode;

                    this.LogInfo($"Received response with StatusCode: {responseCode}", nameof(GetListOfToastNotifications));

                    if (FeatureToggle.Instance.ShouldEnableGAToastNotificationPullTracking())
                    {
                        // Sends the number of notifications received and the status code to
                        // analytics only when the toggle is on; ConfigureAwait(false) keeps the
                        // continuation off any captured context.
                        await CloudServiceAnalytics.TrackToastNotificationsPull(response.Count, responseCode).ConfigureAwait(false);
                    }

                    return (response, responseCode);
                }
                catch (Exception e)
                {
                    this.LogException(e);

                    // The exception is reported through the named or the anonymous tracking call
                    // depending on the privacy setting, and is also sent to _appCenterProvider.
                    if (GetIsAnalyticsEnabled)
                    {
                        AnalyticsLocator.AnalyticsService.TrackException("Exception while trying to get list of toast notifications: " + e.Message + ".");
                    }
                    else
                    {
                        AnalyticsLocator.AnalyticsService.AnonymousTrackException("Exception while trying to get list of toast notifications: " + e.Message + ".");
                    }

                    _appCenterProvider.SendRestApiEvent("Exception while trying to get list of toast notifications: " + e.Message);
                }

                // Reached only after an exception; returns an empty collection with code 400.
                return (new ObservableCollection<OmenNotification>(), BAD_REQUEST_RESPONSE_CODE);
            });
        }




        /// <summary>
        /// Virtual hooks over static NotificationStore, PrivacyConfigurationSingleton and version
        /// lookups, so a subclass can replace these values.
        /// </summary>
        internal virtual OCCCloudUrl GetNotificationUrl() => NotificationStore.ToastNotificationsUrl;

        internal virtual bool GetIsAnalyticsEnabled => PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled;

        internal virtual string GetApplicationVersionInternal() => NotificationStore.ClientAppVersion;

        /// <summary>
        /// Sends the notification analytics request to the server.
        /// </summary>
        /// <param name="httpRequestBuilder">The builder</param>
        /// <param name="analyticsRequest">The request</param>
        public virtual HttpStatusCode NotificationAnalyticsHelper(HttpRequestBuilder httpRequestBuilder, NotificationAnalyticsRequest analyticsRequest)
        {
            // The single request is wrapped in a one-element list, so the server receives a JSON
            // array; the response body is discarded and only the status is kept.
            PutInternal(httpRequestBuilder, out HttpStatusCode statusCode, new List<NotificationAnalyticsRequest>() { analyticsRequest });
            return statusCode;
        }

        /// <summary>
        /// Sends the notification analytics request to the notification service.
        /// </summary>
        public Task<int> SubmitNotificationAnalyticsToNS(NotificationAnalyticsRequest analyticsRequest)
        {
            return Task.Run(() =>
            {
                // Analytics goes to the same toast notifications URL that
                // GetListOfToastNotifications posts to, but as a PUT through
                // NotificationAnalyticsHelper.
                var httpBuilder = CreateDefaultHttpRequestBuilder(GetNotificationUrl().URL);
                HttpStatusCode statusCode = NotificationAnalyticsHelper(httpBuilder, analyticsRequest);
                this.LogInfo($"StatusCode: {statusCode}", nameof(SubmitNotificationAnalyticsToNS));
                return (int)statusCode;
            });
        }

        /// <summary>
        /// Stores the user's notification settings at the server.
        /// </summary>
        public Task<bool> UpdateUserNotificationSettings(List<IXVEVO.UnifiedLogin.Models.UserNotificationSettings> userNotificationSettingsList)
        {
            return Task.Run(() =>
            {
                var httpBuilder = CreateDefaultHttpRequestBuilder(NotificationStore.NotificationSettingsUrl.URL);
                var request = new IXVEVO.UnifiedLogin.Models.UserNotificationSettingsRequest() { UserNotificationSettingsList = userNotificationSettingsList };
                PutInternal(httpBuilder, out HttpStatusCode statusCode, request);
                this.LogInfo($"StatusCode: {statusCode}", nameof(UpdateUserNotificationSettings));
                // Only a 200 counts as success; any other status, including other 2xx codes,
                // yields false.
                return statusCode == HttpStatusCode.OK;
            });
        }

        /// <summary>
        /// Gets the user's notification settings from the server.
        /// </summary>
        public Task<OmenNotificationSettingsResponse> GetNotificationSettings()
        {
            return Task.Run(() =>
            {
                var httpBuilder = CreateDefaultHttpRequestBuilder(NotificationStore.NotificationSettingsUrl.URL);
                // No fallback here: a failed or empty download yields null to the caller.
                var result = DownloadInternal<OmenNotificationSettingsResponse>(httpBuilder, out HttpStatusCode statusCode);
                this.LogInfo($"StatusCode: {statusCode}", nameof(GetNotificationSettings));
                return result;
            });
        }

        /// <summary>
        /// NotificationStore.FillJsonPropperties fills the request object in place; the misspelled
        /// name is the real member name.
        /// </summary>
        internal virtual void FillJsonProperties(NotificationRequestJson notificationRequestJson) => NotificationStore.FillJsonPropperties(notificationRequestJson);

        public Task<Dictionary<string, Stream>> GetContent(WebHeaderCollection headers)
        {
            return Task.Run(async () =>
            {
                try
                {
                    OCCCloudUrl cloudUrl = _store.HomepageUrl;
                    // When headers is null, no Version header is added and the builder keeps its
                    // own default headers.
                    headers?.Add("Version", cloudUrl.Version);
                    var builder = CreateDefaultHttpRequestBuilder(cloudUrl.URL, "multipart/form-data;", headers);
                    // Sent as multipart/form-data; each returned part is mapped from its key to
                    // its Data stream.
                    var response = await HttpRequestHelper.DownloadContentFromServer(builder).ConfigureAwait(false);
                    return response.ToDictionary(key => key.Key, value => value.Value.Data);
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                    _appCenterProvider.SendRestApiEvent("OmenCloud API GetContent() Exception: " + ex.Message);
                    // Any failure, including a parse error, yields an empty dictionary instead of
                    // an exception.
                    return new Dictionary<string, Stream>();
                }
            });
        }

        public Task<List<OptionalService>> GetServices(WebHeaderCollection headers)
        {
            return Task.Run(() =>
            {
                try
                {
                    OCCCloudUrl cloudUrl = _store.HomeServicesUrl;
                    headers?.Add("Version", cloudUrl.Version);
                    var builder = CreateDefaultHttpRequestBuilder(cloudUrl.URL, "multipart/form-data;", headers);
                    // The status code is discarded here, so a failed request is not told apart
                    // from an empty one.
                    List<OptionalService> response = DownloadInternal<List<OptionalService>>(builder, out _);
                    // The downloaded list is passed to HomeServicesCache before the null fallback
                    // below is applied.
                    new HomeServicesCache(new System.IO.Abstractions.FileSystem()).CacheResponse(response);

                    return response ?? new List<OptionalService>();
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                    _appCenterProvider.SendRestApiEvent("OmenCloud API GetServices() Exception: " + ex.Message);
                    return new List<OptionalService>();
                }
            });
        }

        public Task<Tuple<DealsResponse, DealsResponseDataConfig, HttpStatusCode>> GetDealsServices(WebHeaderCollection headers, bool isCategoryOnly = true)
        {
            return Task.Run(() =>
            {
                try
                {
                    OCCCloudUrl cloudUrl = _store.DealsServicesUrl;
                    // Category-only is the default; passing false appends queryDeals=true to the
                    // URL taken from the store.
                    if (!isCategoryOnly)
                    {
                        cloudUrl.URL = $"{cloudUrl.URL}?queryDeals=true";
                    }
                    headers?.Add("Version", cloudUrl.Version);
                    var builder = CreateDefaultHttpRequestBuilder(cloudUrl.URL, "multipart/form-data;", headers);
                    HttpStatusCode response = HttpStatusCode.OK;
                    // The initial OK value is overwritten by the out parameter, so the tuple
                    // carries the real status of the download.
                    DealsResponse dealsList = DownloadInternal<DealsResponse>(builder, out response);
                    var fs = new System.IO.Abstractions.FileSystem();
                    var cache = new DealsServicesCache(fs);
                    cache.CacheResponse(dealsList);
                    // The data config is read back from the file system after the response is
                    // cached, not taken from the response.
                    DealsResponseDataConfig dealsDataConfig = DealsServicesCache.LoadDealsDataConfig(fs);
                    return new Tuple<DealsResponse, DealsResponseDataConfig, HttpStatusCode>(dealsList, dealsDataConfig, response);
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                    _appCenterProvider.SendRestApiEvent("OmenCloud API GetServices() Exception: " + ex.Message);
                    // Unlike the other content calls, this returns null on failure, so callers
                    // must check for it.
                    return null;
                }
            });
        }

        /// <summary>
        /// Synchronous counterpart to GetDynamicContent that reads the gallery URL instead of the
        /// home page URL; it blocks the calling thread for the request.
        /// </summary>
        public List<Dynamic> GetGalleryBannerContent(WebHeaderCollection headers)
        {
            try
            {
                OCCCloudUrl cloudUrl = _store.GalleryContentUrl;
                headers?.Add("Version", cloudUrl.Version);
                var builder = CreateDefaultHttpRequestBuilder(cloudUrl.URL, headers: headers);
                var dynamicContents = DownloadInternal<List<Dynamic>>(builder, out HttpStatusCode statusCode) ?? new List<Dynamic>();

                // Only a 200 returns the list; any other status is logged, reported and falls
                // through to an empty list.
                if (statusCode == HttpStatusCode.OK)
                {
                    return dynamicContents;
                }

                var errorMessage = "Http status code in get dynamic content: " + statusCode;
                this.LogError(errorMessage);
                _appCenterProvider.SendRestApiEvent(errorMessage);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                _appCenterProvider.SendRestApiEvent("OmenCloud API GetDynamicContent() Exception: " + ex.Message);
            }
            return new List<Dynamic>();
        }

        /// <summary>
        /// Same flow as GetGalleryBannerContent, but it targets the home page URL and runs inside
        /// Task.Run.
        /// </summary>
        public Task<List<Dynamic>> GetDynamicContent(WebHeaderCollection headers)
        {
            return Task.Run(() =>
            {
                try
                {
                    OCCCloudUrl cloudUrl = _store.HomepageUrl;
                    headers?.Add("Version", cloudUrl.Version);
                    var builder = CreateDefaultHttpRequestBuilder(cloudUrl.URL, headers: headers);
                    var dynamicContents = DownloadInternal<List<Dynamic>>(builder, out HttpStatusCode statusCode) ?? new List<Dynamic>();

                    if (statusCode == HttpStatusCode.OK)
                    {
                        return dynamicContents;
                    }

                    var errorMessage = "Http status code in get dynamic content: " + statusCode;
                    this.LogError(errorMessage);
                    _appCenterProvider.SendRestApiEvent(errorMessage);
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                    _appCenterProvider.SendRestApiEvent("OmenCloud API GetDynamicContent() Exception: " + ex.Message);
                }
                return new List<Dynamic>();
            });
        }

        /// <summary>
        /// Verifying required resources are accessible
        /// </summary>
        /// <returns>
        /// Returns the HTTP status code of the device request, or -1 on error
        /// </returns>
        public virtual Task<int> IAmAuthenticatedHelper()
        {
            return Task.Run(() =>
            {
                try
                {
                    // Uses the device builder, which adds the Isen-Id and DeviceId headers; the
                    // body is discarded and only the status answers whether the request is
                    // authorized.
                    _ = DownloadInternal<List<CloudDeviceJson>>(CreateDeviceHttpRequestBuilder(), out HttpStatusCode statusCode) ?? new List<CloudDeviceJson>();
                    return (int)statusCode;
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                    // -1 means the request threw; any HTTP result, including error codes, comes
                    // back as its numeric status.
                    return -1;
                }
            });
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Serializes the model with default Json.NET settings and forwards the string body to the
        /// overload below.
        /// </summary>
        internal virtual TResponse PostInternal<TRequest, TResponse>(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode, TRequest request)
        {
            // convert model into json and post it to the server
            return PostInternal<TResponse>(httpRequestBuilder, out statusCode, JsonConvert.SerializeObject(request));
        }

        internal virtual TResponse PostInternal<TResponse>(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode, string requestBody)
        {
            // Every POST goes through here, so a subclass can intercept posts by overriding this
            // one method.
            return HttpRequestHelper.PostData<TResponse>(httpRequestBuilder, requestBody, out statusCode);
        }

        /// <summary>
        /// Sends a PUT and treats the response body as a string that is then dropped; callers use
        /// only the status.
        /// </summary>
        void PutInternal<TRequest>(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode, TRequest request)
        {
            PutInternal<TRequest, string>(httpRequestBuilder, out statusCode, request);
        }

        internal virtual TResponse PutInternal<TRequest, TResponse>(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode, TRequest request)
        {
            return HttpRequestHelper.PutData<TResponse>(httpRequestBuilder, JsonConvert.SerializeObject(request), out statusCode);
        }

        /// <summary>
        /// All GET-style downloads go through here; HttpRequestHelper deserializes into TResponse
        /// and sets the status.
        /// </summary>
        internal virtual TResponse DownloadInternal<TResponse>(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.DownloadType<TResponse>(httpRequestBuilder, out statusCode);
        }

        /// <summary>
        /// Create the OCCAuthProvider request
        /// NOTE: The OCCAuthProvider contains the request with
        /// 1. UUID required authentication parameter
        /// 2. OCC endpoint
        /// 3. Error handling
        /// </summary>
        /// <returns> Returns HttpRequestBuilder</returns>
        private HttpRequestBuilder CreateDeviceHttpRequestBuilder(OCCCloudUrl cloudUrl = null, string deviceId = null, string contentType = "application/json")
        {
            // Defaults to the device management URL and the stored device ID when none are passed,
            // and uses OCCHttpErrorResponseHandler for errors.
            var url = cloudUrl ?? _store.DeviceManagementUrl;
            return CreateHttpRequestBuilder(url, _authorizationProvider, new OCCHttpErrorResponseHandler(), contentType, deviceId ?? _store.DeviceId);
        }

        /// <summary>
        /// Given an OCCCloudUrl, returns the HttpRequestBuilder for the request, using the given
        /// authorization provider and HttpErrorHandler, plus the UUID
        /// </summary>
        /// <param name="url"> The required OCCCloudUrl </param>
        /// <param name="authorizationProvider">The IAuthorizationProvider</param>
        /// <param name="errorResponseHandler">The IHttpErrorResponseHandler</param>
        /// <returns> Returns HttpRequestBuilder </returns>
        public virtual HttpRequestBuilder CreateHttpRequestBuilder(OCCCloudUrl url, IAuthorizationProvider authorizationProvider, IHttpErrorResponseHandler errorResponseHandler, string deviceId = "")
        {
            // Public overload that fixes the content type to application/json.
            return CreateHttpRequestBuilder(url, authorizationProvider, errorResponseHandler, "application/json",deviceId);
        }

        private HttpRequestBuilder CreateHttpRequestBuilder(OCCCloudUrl url, IAuthorizationProvider authorizationProvider, IHttpErrorResponseHandler errorResponseHandler, string contentType, string deviceId = "")
        {
            // User id lookup order is the auth provider, then the decrypted stored id, then an
            // WELVAVEL lookup with the current token. If all are empty, the all-zero GUID
            // "00000000-0000-0000-0000-000000000000" is sent, so the Isen-Id header is never
            // empty.
            var userId = authorizationProvider.UserId;
            if (string.IsNullOrEmpty(userId))
            {
                this.LogInfo("AuthorizationProvider.UserId is empty, read from store.");
                var cryptUtil = new CryptUtil();
                byte[] key = cryptUtil.GetDecrypt16bitKey();
                // Runs only when the auth provider has no user ID; the stored ID is encrypted and
                // is decrypted with a key supplied by CryptUtil.
                userId = cryptUtil.DecryptData(key, _store.UserId);

                if (string.IsNullOrEmpty(userId))
                {
                    this.LogWarn("Store.UserId is empty, request from WELVAVEL.");
                    string errorMessage = default;
                    // The error message out of this lookup is not used; only whether userId came
                    // back non-empty decides the next step.
                    HttpRequestHelper.IdentifyWelvavelUserId(authorizationProvider.GetToken(), out userId, out errorMessage);

                    if (string.IsNullOrEmpty(userId))
                    {
                        this.LogWarn("WELVAVEL UserId is empty, default to empty.");
                        userId = System.Guid.Empty.ToString();
                    }
                }
            }

            // The Version header comes from the URL object, so each endpoint carries its own API
            // version.
            var builder = CreateDefaultHttpRequestBuilder(url.URL, contentType, new WebHeaderCollection
                {
                    {"Version", url.Version },
                    {"Isen-Id", userId }
                }, errorResponseHandler);

            // add UUID if the builder has it
            if (!string.IsNullOrEmpty(deviceId))
            {
                // WebHeaderCollection.Add(string) splits on the colon, so this adds a DeviceId
                // header with the given value. It goes into the collection built above, and it is
                // skipped when deviceId is null or empty.
                builder.Headers.Add("DeviceId:" + deviceId);
            }

            return builder;
        }

        /// <summary>
        /// Delete User Notifications from the CE server
        /// </summary>
        /// <returns></returns>
        public Task<bool> DeleteNotifications(List<string> notificationIds)
        {
            return Task.Run(() =>
            {
                try
                {
                    // An empty header collection replaces the builder's default headers, so no
                    // Version header is sent.
                    var httpBuilder = CreateDefaultHttpRequestBuilder(NotificationStore.DeleteUserNotificationsUrl.URL, headers: new WebHeaderCollection());

                    var notifications = new NotificationRequest() { NotificationIds = notificationIds };
                    int retryCount = 0;
                    HttpStatusCode statusCode;

                    do
                    {
                        // The whole ID list is serialized as the body of each DELETE attempt; the
                        // same builder is reused on retries.
                        statusCode = DeleteInternal(httpBuilder, notifications);
                        this.LogInfo($"StatusCode: {statusCode} retryCount: {retryCount}", nameof(DeleteNotifications));

                        if (statusCode == HttpStatusCode.OK)
                        {
                            return true;
                        }
                        ++retryCount;

                    } while (ShouldRetry(ref statusCode, ref retryCount));

                    // Logged only when retries are exhausted or the status is not retryable; an
                    // exception skips this and goes to the catch.
                    this.LogError($"Failed to delete user notifications. StatusCode: {statusCode}", nameof(DeleteNotifications));
                }
                catch (Exception e)
                {
                    this.LogException(e);
                    _appCenterProvider.SendRestApiEvent("Exception while trying to delete user notifications: " + e.Message);
                }
                return false;
            });
        }

        /// <summary>
        /// Send requests to Cloud Notification API to update user notifications state
        /// </summary>
        /// <param name="notificationStateUpdateRequest">NotificationStateUpdateRequest</param>
        /// <returns></returns>
        public bool UpdateUserNotificationsState(NotificationStateUpdateRequest notificationStateUpdateRequest)
        {
            // Runs on the caller's thread, so retries block it until an OK, a non-retryable
            // status, or the retry limit.
            try
            {
                var httpBuilder = CreateDefaultHttpRequestBuilder(NotificationStore.UpdateUserNotificationsUrl.URL, headers: new WebHeaderCollection());

                int retryCount = 0;
                HttpStatusCode statusCode;

                do
                {
                    // Reuses the same builder and request on every attempt; the response body is
                    // ignored.
                    PutInternal(httpBuilder, out statusCode, notificationStateUpdateRequest);
                    this.LogInfo($"StatusCode: {statusCode} retryCount: {retryCount}", nameof(UpdateUserNotificationsState));

                    if (statusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    ++retryCount;

                } while (ShouldRetry(ref statusCode, ref retryCount));
            }
            catch (Exception e)
            {
                this.LogException(e);
                _appCenterProvider.SendRestApiEvent("Exception while trying to update notifications: " + e.Message);
            }

            return false;
        }



        /// <summary>
        /// PATCH counterpart of PutInternal, with the same JSON serialization and status reporting.
        /// </summary>
        internal virtual TResponse PatchInternal<TRequest, TResponse>(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode, TRequest request)
        {
            return HttpRequestHelper.PatchData<TResponse>(httpRequestBuilder, JsonConvert.SerializeObject(request), out statusCode);
        }

        /// <summary>
        /// Returns true only while the counter is at most MAX_TRIES and the status is 500, 503,
        /// 502, 504, 206 or 412. Example: after the fourth failed 500, count is 4 and the loop
        /// stops. The ref arguments are only read.
        /// </summary>
        private bool ShouldRetry(ref HttpStatusCode statusCode, ref int count)
        {
            return count <= MAX_TRIES && (statusCode == HttpStatusCode.InternalServerError
                                       || statusCode == HttpStatusCode.ServiceUnavailable
                                       || statusCode == HttpStatusCode.BadGateway
                                       || statusCode == HttpStatusCode.GatewayTimeout
                                       || statusCode == HttpStatusCode.PartialContent
                                       || statusCode == HttpStatusCode.PreconditionFailed);

        }

        /// <summary>
        /// Static helper that builds a throwaway CloudApi with its own store, so static methods can
        /// create device-authenticated builders. It uses a new OCCAuthProvider for the user ID
        /// lookup and the store's device ID.
        /// </summary>
        private static HttpRequestBuilder CreateDefaultDeviceHttpRequest(OCCCloudUrl url)
        {
            var api = new CloudApi(new OCCAuthProvider(), new OCCCommonStore());
            return api.CreateHttpRequestBuilder(url, new OCCAuthProvider(), new OCCHttpErrorResponseHandler(), api._store.DeviceId);
        }

        /// <summary>
        /// Upload files to server
        /// </summary>
        /// <param name="httpRequestBuilder"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        internal virtual Task<bool> UploadFilesInternalAsync(HttpRequestBuilder httpRequestBuilder, List<string> files)
        {
            // Exposed as virtual so a subclass can replace the upload; it returns the helper's
            // task directly without wrapping it.
            return HttpRequestHelper.UploadFilesToServer(httpRequestBuilder, files);
        }
        #endregion
        #region TempToken

        /// <summary>
        /// Given an token and the device's UUID, return the token
        /// </summary>
        /// <param name="key">The key to encrypt the request</param>
        /// <param name="hardwareId">The UUID</param>
        /// <param name="nonce">The one time nonce value</param>
        /// <returns>Temporary token</returns>
        public async Task<string> GetTempToken(string key, string hardwareId, string nonce)
        {
            // Without a hardware ID no request is made and an empty string is returned.
            if (string.IsNullOrEmpty(hardwareId))
            {
                this.LogError("GetTempToken: Failed to get UUID");
                return string.Empty;
            }

            var omenClientId = "OMEN_CLIENT_ID";
            var kasClientId = "KAS_CLIENT_ID";
            // The integration stack uses the _INTG variants of both client ID names; every other
            // stack uses the defaults.
            if (_store.CurrentStack == ServerStack.Intg)
            {
                omenClientId = "OMEN_CLIENT_ID_INTG";
                kasClientId = "KAS_CLIENT_ID_INTG";
            }

            string content;
            try
            {
                // Json.NET uses the anonymous members' names as property names, so the body has
                // hardwareId, nonce and omenClientId fields.
                var postContent = JsonConvert.SerializeObject(new
                {
                    hardwareId,
                    nonce,
                    omenClientId
                });
                // The JSON is RSA-encrypted with the caller's key, and the ciphertext is what gets
                // posted.
                content = new CryptUtil().RsaEncrypt(postContent, key);

                try
                {
                    // Built with Flurl directly instead of CreateDefaultHttpRequestBuilder, so
                    // only the Client-Id and Version headers are set and the shared auth provider
                    // is not attached.
                    var builder = CloudUrlStore.ThirdPartyTempTokenUrl.URL.WithHeaders(new Dictionary<string, string>()
                    {
                        {"Client-Id", kasClientId},
                        {"Version", CloudUrlStore.ThirdPartyTempTokenUrl.Version }
                    }, true);
                    // The raw response body is returned as the token string.
                    return await builder.PostStringAsync(content).ReceiveString().ConfigureAwait(false);
                }
                catch (FlurlHttpException e)
                {
                    // HTTP failures log the request URL and message and give an empty string, the
                    // same result as every other failure here.
                    this.LogError($"{e.Call.Request.Url} - {e.Message}");
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the HTTP call, such as serialization or encryption
                // errors, and also returns an empty string.
                this.LogException(ex, "GetTempToken Exception: " + ex.Message);
                return string.Empty;
            }
        }
        #endregion
        #region Internal Methods
        /// <summary>
        /// Deletes the data from Cloud
        /// </summary>
        /// <param name="httpRequestBuilder">The builder</param>
        /// <param name="request">The request</param>
        /// <returns></returns>
        internal virtual HttpStatusCode DeleteInternal<TRequest>(HttpRequestBuilder httpRequestBuilder, TRequest request)
        {
            // The request is serialized as the DELETE body; only the status comes back.
            return HttpRequestHelper.DeleteData(httpRequestBuilder, JsonConvert.SerializeObject(request));
        }

        #endregion
        #region HttpRequestBuilder

        /// <summary>
        /// Create the default HttpRequestBuilder with the IAuthorizationProvider
        /// </summary>
        /// <param name="endpoint"></param>
        /// <returns>Returns the HttpRequestBuilder</returns>

        HttpRequestBuilder CreateDefaultHttpRequestBuilder(string endpoint,
            string contentType = "application/json", System.Net.WebHeaderCollection headers = default,
            IHttpErrorResponseHandler errorResponseHandler = default)
        {
            // Every builder shares the instance's authorization provider and HTTP logger, so
            // authentication and request logging are the same for all calls made from this object.
            var httpRequestBuilder = new HttpRequestBuilder
            {
                AuthProvider = _authorizationProvider,
                ContentType = contentType,
                Endpoint = endpoint,
                Logger = _httpLogger,
            };

            if (headers != default)
            {
                // Assigns the caller's collection itself, not a copy, so later additions such as
                // the DeviceId header go into the caller's object; when headers is null the
                // builder keeps its own default headers.
                httpRequestBuilder.Headers = headers;
            }

            if (errorResponseHandler != default)
            {
                // Only replaced when a handler is given; otherwise HttpRequestBuilder keeps its
                // own default error handling.
                httpRequestBuilder.ErrorHandler = errorResponseHandler;
            }


            return httpRequestBuilder;
        }
        #endregion

        #region Ads
        /// <summary>
        /// Gets new features to announce to user
        /// </summary>
        /// <returns>
        /// Returns the new features to announce to user</returns>
        public static Task<List<string>> GetNewFeaturesToAnnounce()
        {
            return Task.Run(() =>
            {
                try
                {
                    // Static, so it cannot use the instance wrappers; it builds a device request
                    // from a new store's URL and calls HttpRequestHelper.GetData directly.
                    var httpBuilder = CreateDefaultDeviceHttpRequest(new OCCCommonStore().GetNewFeaturesToAnnounce);
                    var response = HttpRequestHelper.GetData<NewFeaturesToAnnounceResponse>(httpBuilder, out HttpStatusCode statusCode);

                    // Any status other than 200 returns null after logging, so callers can tell a
                    // failed request from an empty answer.
                    if (statusCode != HttpStatusCode.OK)
                    {
                        LoggingExtensions.LogError(nameof(CloudApi), $"Failed to get new features to announce data {statusCode}", nameof(GetNewFeaturesToAnnounce));
                        return null;
                    }

                    // An OK response with no body gives an empty list; otherwise the server's list
                    // is returned as sent, which may itself be null.
                    return response == null ? new List<string>() : response.NewFeatures;
                }
                catch (Exception e)
                {
                    LoggingExtensions.LogException(nameof(CloudApi), e);
                    // Exceptions also give null, the same result as a non-OK status.
                    return null;
                }
            });
        }

        /// <summary>
        /// Reads the signed-in user's metadata; null when the server gives none.
        /// </summary>
        public Task<SessionManagerUserMetadata> GetUserMetadata()
        {
            return Task.Run(() =>
            {
                var httpBuilder = CreateDefaultHttpRequestBuilder(CloudUrlStore.UserMetadataUrl.URL);
                // Returns the deserialized metadata as is, with no fallback, so a failed or empty
                // response reaches the caller as null.
                var result = DownloadInternal<SessionManagerUserMetadata>(httpBuilder, out HttpStatusCode statusCode);
                this.LogInfo($"StatusCode: {statusCode}", nameof(GetUserMetadata));
                return result;
            });
        }

        /// <summary>
        /// Stores the signed-in user's metadata; true when the server answers OK.
        /// </summary>
        public Task<bool> SetUserMetadata(SessionManagerUserMetadata userMetadata)
        {
            return Task.Run(() =>
            {
                // An empty header collection replaces the builder's defaults, so the PUT goes out
                // without a Version header.
                var httpBuilder = CreateDefaultHttpRequestBuilder(CloudUrlStore.UserMetadataUrl.URL, headers: new WebHeaderCollection());
                PutInternal(httpBuilder, out HttpStatusCode statusCode, userMetadata);
                this.LogInfo($"StatusCode: {statusCode}", nameof(SetUserMetadata));
                return statusCode == HttpStatusCode.OK;
            });
        }

        public class SessionManagerUserMetadata
        {
            /// <summary>
            /// The server value is kept as a string rather than parsed into a bool.
            /// </summary>
            [JsonProperty("isMithrilInit")]
            public string IsMithrilInit { get; set; }
        }

        public enum RegisterDeviceStatus
        {
            RewardsServiceFailed,
            Ok,
            Success,
            AgeCheckViolation
        }

        /// <summary>
        /// Private DTO for the new-features response; only the newFeatures array is read.
        /// </summary>
        private class NewFeaturesToAnnounceResponse
        {
            [JsonProperty("newFeatures")]
            public List<string> NewFeatures { get; set; }
        }

        #endregion
    }
}
