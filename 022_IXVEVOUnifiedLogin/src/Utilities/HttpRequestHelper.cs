/*
 * Sends the library's REST calls and keeps their OAuth session tokens fresh. Every public GET,
 * POST, PUT, PATCH, DELETE and HEAD helper sets the method on an HttpRequestBuilder and goes
 * through SendDataToServer. Except for token and revoke endpoints, SendDataToServer first runs
 * HandleRenewToken and validateTokenAndRenew. SendHttpRequest then builds the HttpWebRequest,
 * writes any body and turns the reply or WebException into a typed result, looping while the
 * builder's RetryPolicy allows. The refresh and exchange methods send their own form posts
 * directly, so they never re-enter that renewal step. Static state is shared by the whole process
 * (the CommonStore, the cached client ID and a semaphore that serializes renewal), and a 403 on
 * refresh sets an auto-logout flag that stops later calls.
 */
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.UnifiedLogin.OAuth;
using Newtonsoft.Json;
using IXVEVO.Omen.Logger;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Services;
using System.Diagnostics;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.UnifiedLogin.Storage;
using Newtonsoft.Json.Linq;
using System.Security;
using Microsoft.IdentityModel.Tokens;
using IXVEVO.UnifiedLogin.Models;

namespace IXVEVO.UnifiedLogin.Utilities
{
    /// <summary>
    /// Most of the state these methods depend on is static and so shared by every instance,
    /// including the Instance singleton and the separate replaceable helper in _httpRequestHelper.
    /// Per-instance fields are only the cached refresh result and the helper objects exposed for
    /// substitution in tests.
    /// </summary>
    public class HttpRequestHelper
    {
        #region Variables

        private static bool LOG_HEADERS = false;

        /// <summary>
        /// Count-1 semaphore that serializes token validation and refresh inside the process:
        /// validateTokenAndRenew holds it for its whole body, checkTokenAndRenew only around a
        /// refresh. SemaphoreSlim is not reentrant. Code that runs while it is held must not go
        /// through SendDataToServer for an endpoint that triggers HandleRenewToken, or the second
        /// Wait would block on the first.
        /// </summary>
        private static SemaphoreSlim _sem = new SemaphoreSlim(1);

        /// <summary>
        /// Separate count-1 semaphore, reached only through AutoRenewLock and AutoRenewRelease; it
        /// has no link to _sem.
        /// </summary>
        private static  SemaphoreSlim autoRenewSem = new SemaphoreSlim(1);

        /// <summary>
        /// Client ID cached for all instances; an empty string means not yet resolved. It is filled
        /// from AppSettingsHelper.GetClientID or from the cid/client_id claim of the access token,
        /// and every IdentifyClientId call overwrites it, so refresh and exchange calls pick their
        /// endpoint and client_id from whatever value was stored last.
        /// </summary>
        private static string _tokenClientID = "";     
        private static string _welvavelUserID = "";

        /// <summary>
        /// Testing purpose generic way to override through proxy object replace , no singleton pattern 
        /// </summary>
        private static HttpRequestHelper _httpRequestHelper = new HttpRequestHelper();
        /// <summary>
        /// Tokens from the last successful refresh or exchange made through this instance. The
        /// expiry checks in checkTokenAndRenew and validateTokenAndRenew look at this token before
        /// refreshing again, so a token refreshed by an earlier caller on the same instance is
        /// reused instead of triggering a second refresh.
        /// </summary>
        private AuthProvider cachedAuthProvider;

        /// <summary>
        /// Testing purpose generic way to override through proxy object replace
        /// </summary>
        public HttpRequestHelper HttpRequestHelperClassObject
        {
            get { return _httpRequestHelper; }
            // The backing field is static, so assigning through any instance replaces the helper
            // for all of them. checkTokenAndRenew and validateTokenAndRenew route their refresh
            // and expiry calls through this object, while the static request methods send through
            // Instance; the two start out as different objects.
            set
            {
                _httpRequestHelper = value;
            }
        }

        /// <summary>
        /// Per-instance source of the stored access and refresh tokens and of the persisted client
        /// ID; every refresh and exchange reads the tokens through it at call time.
        /// </summary>
        private AppSettingsHelper _appSettingsHelper = new AppSettingsHelper();

        /// <summary>
        /// Testing purpose generic way to override through proxy object replace
        /// </summary>
        public AppSettingsHelper AppSettingsHelperClassObject
        {
            get
            {
                return _appSettingsHelper;
            }
            set
            {
                _appSettingsHelper = value;
            }
        }
        /// <summary>
        /// Supplies the server-side clock that isTokenExpired consults when the local clock says a
        /// token has expired.
        /// </summary>
        private GlobalNetworkTimeHelper _globalNetworkTimeHelper = new GlobalNetworkTimeHelper();

        public GlobalNetworkTimeHelper GlobalNetworkTimeHelperWrapper
        {
            get
            {
                return _globalNetworkTimeHelper;
            }
            set
            {
                _globalNetworkTimeHelper = value;
            }
        }

        /// <summary>
        /// virtual so that it can be replaced by a test implementation
        /// </summary>
        public virtual AuthProvider HttpRequestCachedAuthProvider
        {
            get
            {
                return cachedAuthProvider;
            }
            set
            {
                // Writes the same field that the renewal methods read and overwrite, so a test can
                // preload a cached token.
                cachedAuthProvider = value;
            }
        }

        /// <summary>
        /// virtual so that it can be replaced by a test implementation
        /// </summary>
        public virtual CommonStore HttpRequestStore
        {
            get { return _store; }
            // Both accessors touch the static store, so a replacement is seen by every instance
            // and by the static helpers, including the auto-logout flag they all check.
            set { _store = value; }
        }

        /// <summary>
        /// Per-instance analytics sink; static paths such as SendHttpRequest report through the
        /// instance they were given, normally Instance.
        /// </summary>
        internal AnalyticsBridge AnalyticsBridgeWrapper
        {
            get { return _analyticsBridge; }
            set { _analyticsBridge = value; }
        }

        /// <summary>
        /// Wrapper for global analytics bridge instance.
        /// </summary>

        private AnalyticsBridge _analyticsBridge = new AnalyticsBridge();

        //helper class instance common
        private static CommonStore _store = new CommonStore();
        #endregion

        #region helper methods

        /// <summary>
        /// Builds the auth headers merged into every HttpWebRequest that has an AuthProvider. It
        /// returns an empty collection when GetToken yields null, so neither the auth header nor
        /// SkipCreatingUser is sent. Callers must check AuthProvider for null first, as
        /// GetHttpWebRequest does.
        /// </summary>
        private static WebHeaderCollection BuildAuthorizationHeader(HttpRequestBuilder requestBuilder)
        {
            WebHeaderCollection authHeaders = new WebHeaderCollection();
            string token = requestBuilder.AuthProvider.GetToken();

            if (token != null)
            {
                if (_store.OneCloudMigrationEnabled == true)
                {
                    // With OneCloud migration on, the three listed API paths receive the
                    // GetAuthHeader value under Client-ID instead of Authorization. For example,
                    // an endpoint containing /api/content gets a Client-ID header and no
                    // Authorization header. Contains matches anywhere in the URL string, query
                    // text included.
                    if (requestBuilder.Endpoint.Contains("/api/applist/games") || requestBuilder.Endpoint.Contains("/api/content") || requestBuilder.Endpoint.Contains("/api/thirdParty/session/userInfo"))
                    {
                        authHeaders.Add("Client-ID", requestBuilder.AuthProvider.GetAuthHeader());
                    }
                    else
                    {
                        authHeaders.Add("Authorization", requestBuilder.AuthProvider.GetAuthHeader());
                    }
                }
                else
                {
                    authHeaders.Add("Authorization", requestBuilder.AuthProvider.GetAuthHeader());
                }
                // Sent together with whichever auth header was chosen, but only when a token
                // exists.
                authHeaders.Add("SkipCreatingUser", "true");
            }

            return authHeaders;
        }

        /// <summary>
        /// The status code is discarded; the returned response is owned by the caller.
        /// </summary>
        public static HttpWebResponse HeadRequest(HttpRequestBuilder requestBuilder)
        {
            return HeadRequest(requestBuilder, out _);
        }

        public static HttpWebResponse HeadRequest(
            HttpRequestBuilder requestBuilder,
            out HttpStatusCode statusCode)
        {
            // Sets the method on the caller's builder, so reusing that builder later keeps HEAD
            // unless the method is set again.
            requestBuilder.Method = "HEAD";

            // Asking for HttpWebResponse makes HandleHttpResponse return the live response without
            // reading or disposing it; the caller must dispose it.
            return SendDataToServer<HttpWebResponse>(requestBuilder, out statusCode, Instance);
        }

        /// <summary>
        /// Builds a bare GET builder. With a null provider no auth header is added, but
        /// SendDataToServer still runs token renewal for the call.
        /// </summary>
        public static T DownloadType<T>(string endpoint, IAuthorizationProvider authProvider = null)
        {
            return DownloadType<T>(new HttpRequestBuilder()
            {
                Endpoint = endpoint,
                AuthProvider = authProvider
            });
        }

        public static T DownloadType<T>(HttpRequestBuilder requestBuilder)
        {
            return DownloadType<T>(requestBuilder, out _);
        }

        /// <summary>
        /// Virtual method to help in testing DownloadType 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestBuilders"></param>
        /// <param name="responseCode"></param>
        /// <returns></returns>
        internal virtual T DownloadTypeHelper<T>(
                                                    HttpRequestBuilder requestBuilders,
                                                    out HttpStatusCode responseCode)
        {
            // Calls the static overload, which always sends through Instance rather than this
            // object; only this entry point can be overridden.
            return DownloadType<T>(requestBuilders, out responseCode);
        }

        public static T DownloadType<T>(HttpRequestBuilder requestBuilders, out HttpStatusCode responseCode)
        {
            // GET writes no body; SendHttpRequest writes one only for PUT, POST, PATCH and a
            // DELETE that has a body.
            requestBuilders.Method = "GET";
            return SendDataToServer<T>(requestBuilders, out responseCode, Instance);
        }

        /// <summary>
        /// Virtual method to help in testing  GetData
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestBuilders"></param>
        /// <param name="responseCode"></param>
        /// <returns></returns>
        internal virtual T GetDataHelper<T>(
                                            HttpRequestBuilder requestBuilders,
                                            out HttpStatusCode responseCode)
        {
            return GetData<T>(requestBuilders, out responseCode);
        }
        public static T GetData<T>(HttpRequestBuilder requestBuilders, out HttpStatusCode responseCode)
        {
            requestBuilders.Method = "GET";
            // Same path as DownloadType with a status code; the method is overwritten on the
            // passed builder.
            return SendDataToServer<T>(requestBuilders, out responseCode, Instance);
        }

        public static HttpStatusCode PostData(
            HttpRequestBuilder requestBuilder, string body)
        {
            // Encodes the body as UTF-8; a null string makes GetBytes throw before any request is
            // made.
            return PostData(requestBuilder, Encoding.UTF8.GetBytes(body));
        }

        public static HttpStatusCode PostData(
            HttpRequestBuilder requestBuilder, byte[] body)
        {
            // The reply is read as a string and dropped; only the status code reaches the caller.
            PostData<string>(requestBuilder, body, out HttpStatusCode statusCode);

            return statusCode;
        }

        /// <summary>
        /// Posts an object in Json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestBuilder"></param>
        /// <param name="objectToPost"></param>
        /// <returns></returns>
        public static HttpStatusCode PostObjectAsJson<T>(
            HttpRequestBuilder requestBuilder, T objectToPost)
        {
            // Serialized with Json.NET default settings, so a null object becomes the text null.
            // The content type is whatever the builder already carries.
            var bodyJson = JsonConvert.SerializeObject(objectToPost);

            return PostData(requestBuilder, bodyJson);
        }

        public static T PostData<T>(
            HttpRequestBuilder requestBuiler,
            byte[] body,
            out HttpStatusCode statusCode)
        {
            // Mutates the caller's builder and passes Instance, so renewal and retries use the
            // shared singleton.
            requestBuiler.Method = "POST";

            return SendDataToServer<T>(requestBuiler, out statusCode, Instance, body);
        }

        /// <summary>
        /// Virtual method to help in testing PostData
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestBuiler"></param>
        /// <param name="body"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        internal virtual T PostDataHelper<T>(
                               HttpRequestBuilder requestBuiler,
                               string body,
                               out HttpStatusCode statusCode)
        {
            // Forwards to the static string overload; the virtual method only gives tests a seam.
            return PostData<T>(requestBuiler, body, out statusCode);
        }
        /// <summary>
        ///  Send Data as a post request to the specified url
        /// </summary>
        /// <typeparam name="T">The type of response object you are expecting</typeparam>
        /// <param name="requestBuiler"> The request builder that can construct your request</param>
        /// <param name="body">The body of the request to post in an HTML request</param>
        /// <param name="statusCode"> returns the status code of the HTML response</param>
        /// <returns></returns>
        public static T PostData<T>(
            HttpRequestBuilder requestBuiler,
            string body,
            out HttpStatusCode statusCode)
        {
            return PostData<T>(requestBuiler, Encoding.UTF8.GetBytes(body), out statusCode);
        }

        public static HttpStatusCode PutData(
            HttpRequestBuilder requestBuilder,
            string body)
        {
            // The response body is read as a string and discarded.
            PutData<string>(requestBuilder, Encoding.UTF8.GetBytes(body), out HttpStatusCode statusCode);

            return statusCode;
        }

        public static T PutData<T>(
            HttpRequestBuilder requestBuiler,
            string body,
            out HttpStatusCode statusCode)
        {
            return PutData<T>(requestBuiler, Encoding.UTF8.GetBytes(body), out statusCode);
        }

        public static T PutData<T>(
            HttpRequestBuilder requestBuilder,
            byte[] body,
            out HttpStatusCode statusCode)
        {
            // The method is set on the caller's builder; MakeHttpRequest writes the byte body with
            // ContentLength equal to its length.
            requestBuilder.Method = "PUT";

            return SendDataToServer<T>(requestBuilder, out statusCode, Instance, body);
        }

        /// <summary>
        /// Virtual method to help in testing PatchData
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestBuiler"></param>
        /// <param name="body"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        internal virtual T PatchDataHelper<T>(
            HttpRequestBuilder requestBuiler,
            string body,
            out HttpStatusCode statusCode)
        {
            return PatchData<T>(requestBuiler, body, out statusCode);
        }

        public static T PatchData<T>(
            HttpRequestBuilder requestBuiler,
            string body,
            out HttpStatusCode statusCode)
        {
            return PatchData<T>(requestBuiler, Encoding.UTF8.GetBytes(body), out statusCode);
        }

        public static T PatchData<T>(
            HttpRequestBuilder requestBuilder,
            byte[] body,
            out HttpStatusCode statusCode)
        {
            // PATCH goes through the same body-writing path as PUT and POST. HandleWebException
            // gives a 400 from a PATCH to /users/me back as a parsed body instead of default.
            requestBuilder.Method = "PATCH";

            return SendDataToServer<T>(requestBuilder, out statusCode, Instance, body);
        }

        public static T DeleteData<T>(
            HttpRequestBuilder requestBuilder,
            byte[] body,
            out HttpStatusCode statusCode)
        {
            // Unlike the non-generic DeleteData overloads, an empty array is passed on as is, so
            // MakeHttpRequest writes a zero-length body; only null skips the body.
            requestBuilder.Method = "DELETE";

            return SendDataToServer<T>(requestBuilder, out statusCode, Instance, body);
        }

        /// <summary>
        /// Upload image on httpserver 
        /// </summary>
        /// <param name="requestBuilder"></param>
        /// <param name="filePaths"></param>
        /// <returns></returns>
        public static async Task<bool> UploadFilesToServer(HttpRequestBuilder requestBuilder, List<string> filePaths, Func<string,string> fileNamehandler=null)
        {
            // The multipart boundary is a dashed prefix plus the current file-time tick value;
            // each file part added below is disposed in the finally block.
            MultipartFormDataContent content = new MultipartFormDataContent("------" + DateTime.Now.ToFileTimeUtc().ToString());
            HttpStatusCode statusCode = HttpStatusCode.BadRequest;
            try
            {
                requestBuilder.Logger?.Info("Uploading file to url: " + requestBuilder.Endpoint);
                // A new HttpClient is made per upload, so the 48-minute timeout set below affects
                // only this call.
                HttpClient httpClient = new HttpClient();
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage()
                {
                    RequestUri = new Uri(requestBuilder.Endpoint),
                    Method = HttpMethod.Post,
                };
                // Copies every builder header onto the message by index; requestBuilder.Headers
                // must not be null here, unlike in GetHttpWebRequest.
                for (int i = 0; i < requestBuilder.Headers.Count; i++)
                {
                    var key = requestBuilder.Headers.GetKey(i);
                    var value = requestBuilder.Headers.Get(key);
                    httpRequestMessage.Headers.Add(key, value);
                }
                // A missing provider or token still yields a Bearer scheme, just with no
                // parameter.
                string accessToken = requestBuilder.AuthProvider?.GetToken();
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                
                foreach(var filePath in filePaths)
                {
                    // Each path is opened for reading and added as a form part named file. Its
                    // file name is the handler's result when one is given, else Path.GetFileName;
                    // for example, C:\shots\a.png becomes a.png.
                    StreamContent fileContent = new StreamContent(File.OpenRead(filePath));
                    if(fileNamehandler!=null)
                    {
                        content.Add(fileContent, "file", fileNamehandler(filePath));
                    }
                    else
                    {
                        content.Add(fileContent, "file", Path.GetFileName(filePath));
                    }
                    
                    // Every part is labelled image/png whatever the file's extension.
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue("image/png");
                    // The same content object is assigned on each pass; with an empty list the
                    // message is sent with no content at all.
                    httpRequestMessage.Content = content;

                }


                ////////////////////////////////////////
                // upload the file via multipart/form 
                ////////////////////////////////////////
                httpClient.Timeout = TimeSpan.FromMinutes(48);
                var response = await httpClient.SendAsync(httpRequestMessage);
                statusCode = response.StatusCode;
                requestBuilder.Logger?.Info("DONE uploading file to url:  " + requestBuilder.Endpoint);
                // Only 200 counts as success; a 201 or 204 returns false and is reported to
                // analytics as a failed upload.
                if (statusCode != HttpStatusCode.OK)
                {
                    requestBuilder.Logger?.Info($"Failed to upload file: httpstatus code: {statusCode}");
                    // The analytics task is started and not awaited, so reporting does not delay
                    // the return.
                    AnalyticsBridge.TrackHttpException(AnalyticsLibraryEnums.AnalyticsExceptions.UploadFilesException, (int)statusCode, "Failed to upload file paths ["+ string.Join(", ",filePaths)+"]").ConfigureAwait(false);
                }
                return statusCode == HttpStatusCode.OK;
            }
            catch (WebException webException)
            {
                // Lets HandleWebException log and read the error response to fill statusCode; its
                // retry flag is ignored, because uploads are not retried here.
                HandleWebException<string>(webException, requestBuilder, out statusCode, out bool retry);
                AnalyticsBridge.TrackHttpException(AnalyticsLibraryEnums.AnalyticsExceptions.UploadFilesException, (int)statusCode, "Failed to upload file paths [" + string.Join(", ", filePaths) + "]").ConfigureAwait(false);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{webException.StackTrace} : WebException in HttpRequestHelper: {webException}");

            }
            catch (Exception ex)
            {

                requestBuilder.Logger?.Info($"Get error while uploading file {requestBuilder.Endpoint} and Exception {ex}");
                // Non-web failures, such as a missing file from File.OpenRead, are reported with
                // code -1.
                AnalyticsBridge.TrackHttpException(AnalyticsLibraryEnums.AnalyticsExceptions.UploadFilesException, -1, "Failed to upload file paths [" + string.Join(", ", filePaths) + "]").ConfigureAwait(false);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in HttpRequestHelper: {ex}");

            }
            finally
            {
                // Disposing each part also disposes the file stream it wraps, so files are
                // released whether the upload succeeded or threw.
                foreach (var cnt in content)
                {
                    cnt.Dispose();
                }
            }
            // Reached only after one of the catch blocks.
            return false;
        }

        /// <summary>
        /// Writes the request body and the headers that depend on it. body must not be null, since
        /// its Length becomes ContentLength; the ref parameters are never reassigned.
        /// </summary>
        internal virtual void MakeHttpRequest(ref HttpWebRequest httpRequest,
            ref HttpRequestBuilder requestBuilder,
            ref byte[] body)
        {
            SettingsManager settingsManager = new SettingsManager();
            // This local CommonStore hides the static _store inside the method; only its UserAgent
            // is read.
            CommonStore _store = new CommonStore();
            httpRequest.ContentLength = body.Length;

            httpRequest.ContentType = requestBuilder.ContentType;
            // Replaces the fixed application/json Accept set in GetHttpWebRequest with the
            // builder's AcceptType for every request that has a body.
            httpRequest.Accept = requestBuilder.AcceptType;

            Log.Info("MakeHttpRequest, UA:" + _store.UserAgent + ", Endpt:" + requestBuilder.Endpoint);
            // For the standard and _OC session-management token URLs the user agent is set here as
            // well; the comparison is an exact string match on the endpoint.
            if (requestBuilder.Endpoint.Equals(settingsManager.SessionManagementTokenUrl.URL)
                || requestBuilder.Endpoint.Equals(settingsManager.SessionManagementTokenUrl_OC.URL))
            {
                httpRequest.UserAgent = _store.UserAgent;
            }

            // HttpWebRequest headers cannot change once the request stream is obtained, so every
            // property above must be set first. Closing the stream finishes the body before
            // HandleHttpResponse calls GetResponse.
            Stream stream = httpRequest.GetRequestStream();
            stream.Write(body, 0, body.Length);

            stream.Close();
        }

        /// <summary>
        /// Fills issuer from the iss claim and expiry from the exp claim. Both ref values are left
        /// as passed when the token is unreadable or lacks the claim. When a caller reuses the same
        /// variables for a second token, a claim missing from that token keeps the first token's
        /// value.
        /// </summary>
        public void IdentifyIssuerAndExpiry(string jwt, ref string issuer, ref string expiry)
        {
            JwtSecurityTokenHandler jwt_handler = new JwtSecurityTokenHandler();
            HttpRequestBuilder builder = new HttpRequestBuilder();
            try
            {
                if (jwt_handler.CanReadToken(jwt) == true)
                {
                    // ReadJwtToken only parses the token; it does not check the signature or
                    // lifetime. If a claim appears more than once, the last one wins.
                    var claims = jwt_handler.ReadJwtToken(jwt).Claims;
                    foreach (var claim in claims)
                    {
                        if (claim.Type == "iss")
                        {
                            issuer = claim.Value;
                        }
                        if (claim.Type == "exp")
                        {
                            // exp is kept as text holding Unix seconds; isTokenExpired parses it
                            // with long.Parse.
                            expiry = claim.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The throwaway builder exists only to reach its Logger; on failure the outputs
                // stay as they were.
                builder.Logger?.LogHttpExcepton(builder, ex, "While processing the JWT token", HttpLogLevel.Error);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in HttpRequestHelper While processing the JWT token : {ex}");
            }
        }
        /// <summary>
        /// Virtual method to IdentifyIDP
        /// </summary>
        /// <returns></returns>
        public virtual string IdentifyIDPWrapper(string jwt)
        {
            return IdentifyIDP(jwt);
        }
        /// <summary>
        /// Fetch the IDP from the JWT token
        /// </summary>
        /// <param name="jwt"></param>
        /// <returns></returns>
        public static string IdentifyIDP(string jwt)
        {
            // Returns the first sub_idp claim when OneCloud migration is on, otherwise the first
            // idp claim. It returns null when neither is present, the token is unreadable or
            // parsing throws; for example, with migration on, a token carrying only idp returns
            // null.
            JwtSecurityTokenHandler jwt_handler = new JwtSecurityTokenHandler();
            HttpRequestBuilder builder = new HttpRequestBuilder();
            try
            {
                if (jwt_handler.CanReadToken(jwt) == true)
                {
                    var claims = jwt_handler.ReadJwtToken(jwt).Claims;
                    foreach (var claim in claims)
                    {
                        // The choice is keyed on the claim name only: with migration on, an idp
                        // claim is skipped rather than used as a fallback.
                        if (_store.OneCloudMigrationEnabled)
                        {
                            if (claim.Type == "sub_idp")
                            {
                                return claim.Value;
                            }
                        }
                        else if (claim.Type == "idp")
                        {
                            return claim.Value;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                builder.Logger?.LogHttpExcepton(builder, ex, "While processing the JWT token", HttpLogLevel.Error);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in HttpRequestHelper While processing the JWT token : {ex}");

            }
            return null;

        }

        /// <summary>
        /// Virtual method to help in tests of IdentifyOldIDP
        /// </summary>
        /// <returns></returns>
        public virtual string IdentifyOldIDPWrapper(string jwt)
        {
            return IdentifyOldIDP(jwt);
        }
        /// <summary>
        /// Fetch the IDP from the JWT token
        /// </summary>
        /// <param name="jwt"></param>
        /// <returns></returns>
        public static string IdentifyOldIDP(string jwt)
        {
            // Always looks for idp whatever the migration flag, so for the same token it can
            // differ from IdentifyIDP when migration is on.
            JwtSecurityTokenHandler jwt_handler = new JwtSecurityTokenHandler();
            HttpRequestBuilder builder = new HttpRequestBuilder();
            try
            {
                if (jwt_handler.CanReadToken(jwt) == true)
                {
                    var claims = jwt_handler.ReadJwtToken(jwt).Claims;
                    foreach (var claim in claims)
                    {
                        if (claim.Type == "idp")
                        {
                            return claim.Value;
                        }
                       
                    }
                }
            }
            catch (Exception ex)
            {
                builder.Logger?.LogHttpExcepton(builder, ex, "While processing the JWT token", HttpLogLevel.Error);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in HttpRequestHelper While processing the JWT token : {ex}");
            }
            return null;
        }

        /// <summary>
        /// Virtual method to help in tests of IdentifyClientId
        /// </summary>
        /// <returns></returns>
        public virtual string IdentifyClientIdWrapper(string jwt, AppSettingsHelper appSettingsHelper)
        {
            return IdentifyClientId(jwt,appSettingsHelper);
        }

        /// <summary>
        /// Identify Client from properly crafted  IAM token
        /// </summary>
        /// <param name="jwt"></param>
        /// <returns></returns>
        public static string IdentifyClientId(string jwt,AppSettingsHelper appSettingsHelper)
        {
            // Finds the client ID in the cid or client_id claim (the last matching claim wins),
            // stores it in the static cache and persists it through appSettingsHelper, which must
            // not be null.
            JwtSecurityTokenHandler jwt_handler = new JwtSecurityTokenHandler();
            HttpRequestBuilder builder = new HttpRequestBuilder();
            try
            {

                if (jwt_handler.CanReadToken(jwt) == true)
                {
                    var claims = jwt_handler.ReadJwtToken(jwt).Claims;
                    foreach (var claim in claims)
                    {
                        if (claim.Type == "cid")
                        {
                            // Writes the shared static directly, so other callers see the value as
                            // soon as a claim is found.
                            _tokenClientID = claim.Value;
                        }
                        else if (claim.Type == "client_id")
                        {
                            _tokenClientID = claim.Value;
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                builder.Logger?.LogHttpExcepton(builder, ex, "While processing the JWT token for ClientID", HttpLogLevel.Error);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in HttpRequestHelper While processing the JWT token for ClientID : {ex}");
            }
            // Runs even when nothing was found; the cache then keeps the value from earlier calls,
            // and that value is persisted and returned. For example, a token with no client claim
            // read after a token whose cid was A returns A.
            appSettingsHelper.SetClientID(_tokenClientID);
            return _tokenClientID;
        }

        /// <summary>
        ///  Virtual method to help in testing  IdentifyWelvavelUserId 
        /// </summary>
        /// <param name="jwt"></param>
        /// <param name="userId"></param>
        /// <param name="horizonUserId"></param>
        /// <returns></returns>
        public virtual bool IdentifyWelvavelUserIdWrapper(string jwt, out string userId, out string horizonUserId)
        {
            return IdentifyWelvavelUserId(jwt, out userId, out horizonUserId);
        }

        /// <summary>
        /// Identify WelvavelUserId from IAM request for more abouth the WELVAVEL login request , 
        /// check MF_SetUsernameFromSessionTokenSuccessfulAndWELVAVELLoginSuccessful ,
        /// This was needed in order to distinguish Latin User vs China user login flow 
        /// and make appropriate request to either Segmentation (10050 only ) OR software request endpintos ()
        /// </summary>
        /// <param name="jwt"></param>
        /// <returns></returns>
        public static bool IdentifyWelvavelUserId(string jwt,out string userId, out string horizonUserId)
        {           
            // Both out values start empty and are assigned after the try, so they are set even
            // when parsing throws.
            string pidUserId = string.Empty;
            string welvavelUserId = string.Empty;
            JwtSecurityTokenHandler jwt_handler = new JwtSecurityTokenHandler();
            HttpRequestBuilder builder = new HttpRequestBuilder();
            try
            {
                if (jwt_handler.CanReadToken(jwt) == true)
                {
                    var claims = jwt_handler.ReadJwtToken(jwt).Claims;
                    foreach (var claim in claims)
                    {
                        // idp_user_id and welvavel_user_id both feed userId; when both exist, the
                        // later claim in the token wins.
                        if (claim.Type == "idp_user_id")
                        {
                            // userId holds only a value from this token. The method returns false
                            // when the token has no matching claim.
                            welvavelUserId = claim.Value;
                        }
                        else if (claim.Type == "welvavel_user_id")
                        {
                            welvavelUserId = claim.Value;
                        }
                        // user_id is checked independently of the two claims above and becomes
                        // horizonUserId.
                        if (claim.Type == "user_id")
                        {
                            pidUserId = claim.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                builder.Logger?.LogHttpExcepton(builder, ex, "While processing the JWT token for ClientID", HttpLogLevel.Error);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in HttpRequestHelper While processing the JWT token for ClientId : {ex}");

            }

            userId = welvavelUserId;
            horizonUserId = pidUserId;
            // horizonUserId is returned whatever the result; the bool reflects userId alone.
            return !string.IsNullOrEmpty(welvavelUserId);
        }

        /// <summary>
        /// The standard issuer string is accepted in every case. With OneCloud migration on and no
        /// match, the production OneCloud issuer is tried next. On a non-production store that
        /// result is then replaced by a test against the staging issuer, so only the staging string
        /// is accepted in that branch there. An empty or null issuer is never accepted.
        /// </summary>
        public virtual bool IssuerIsCorrect(string issuer)
        {
            bool issuerIsCorrect = (!string.IsNullOrEmpty(issuer) && issuer == "oauth.issuer.example");

            if (_store.OneCloudMigrationEnabled && !issuerIsCorrect)
            {
                issuerIsCorrect = (!string.IsNullOrEmpty(issuer) && issuer == "https://oauth-auth.oc.example/oauth2/v1/oc-prod");
                if (!_store.IsProd)
                {
                    issuerIsCorrect = (!string.IsNullOrEmpty(issuer) && issuer == "https://oauth-auth.stg.oc.example/oauth2/v1/oc-stg");
                }
            }
            return issuerIsCorrect;
        }

        /// <summary>
        /// Form-encoded POST builder used for every refresh and exchange call; it is virtual so
        /// tests can return a builder with their own RetryPolicy and endpoint.
        /// </summary>
        internal virtual HttpRequestBuilder GetHttpRequestBuilder(string endpoint)
        {
            return new HttpRequestBuilder
            {

                Endpoint = endpoint,
                ContentType = "application/x-www-form-urlencoded",
                Method = "POST"

            };
        }
        /// <summary>
        /// Token Refresh helper to overcome the problem of recursion of calls while using getHTTPRequest
        /// virtual so we can over ride it for testing purposes
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestBuilder"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public virtual T tokenRefreshWithHPBP<T>
                    (HttpRequestBuilder requestBuilder,
                    out HttpStatusCode statusCode)
        {
            // Holds the encoded form body of the current pass; it is rebuilt every pass from the
            // tokens read at that time.
            byte[] bodyInBytes = null;
            // Status reported when the loop ends without a response: Forbidden if the last
            // HandleTokenRefreshWebException saw a 403, else Unused.
            HttpStatusCode finalHTTPResponseCode = HttpStatusCode.Unused;
            SettingsManager settingsManager = new SettingsManager();
            // Created on the first pass and kept, so its RetryPolicy counts attempts across passes
            // and the endpoint stays the one chosen first.
            HttpRequestBuilder builder = null;

            StringBuilder body = new StringBuilder();
            var config = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en");

            var retry = false;
            do
            {
                // Checked at the top of every pass, so after a 403 triggers auto-logout the next
                // retry stops at once with Forbidden.
                if (_store.IsAutoLoggedOut)
                {
                    Log.Error(string.Format("tokenRefreshWithHPBP do not initiate refreshToken already logged out, logoutState:{0} for pkg:{1}" , 
                        _store.IsAutoLoggedOut, _store.Descriptor.ToString()));

                    statusCode = HttpStatusCode.Forbidden;
                    AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.TokenRefreshException, (int)statusCode, "Auto logged out").ConfigureAwait(false);

                    return default(T);
                }
                // Tokens are re-read from settings each pass, so a retry uses whatever another
                // caller stored meanwhile.
                var refreshToken = _appSettingsHelper.GetSessionTokens();
                string endpointURL = string.Empty;

                // Check if WeChat Iam. Call appropriate url. getIDP not working as it returns null
                string iDP = IdentifyIDP(refreshToken.AccessToken);// case 10067: using new jwt parser
                // Client ID resolution order: the static cache, then the value persisted in
                // settings, then the claims of the current access token, whose result is persisted
                // again.
                if (_tokenClientID == "")
                {
                    Log.Info("tokenRefreshWithHPBP: get client ID");
                    _tokenClientID = _appSettingsHelper.GetClientID();

                    if (string.IsNullOrEmpty(_tokenClientID))
                    {
                        Log.Info("tokenRefreshWithHPBP: client ID in PubCache is empty, extract it from AccessToken");
                        _tokenClientID = IdentifyClientId(refreshToken.AccessToken, _appSettingsHelper);
                        Log.Info("tokenRefreshWithHPBP: client ID from token:" + _tokenClientID);
                        _appSettingsHelper.SetClientID(_tokenClientID);
                    }
                }

                string exchangeClientId = string.Empty;
                // A token whose IDP, lower-cased, equals the one name compared here goes to the
                // China session-management URL whatever the client ID.
                if (!string.IsNullOrEmpty(iDP) && iDP.ToLower().Equals("wechat"))  // Added as part of 10041 device reg CR
                {
                    endpointURL = settingsManager.ChinaSessionManagementTokenUrl.URL;
                    // Under OneCloud migration that branch sends the config's own client ID
                    // instead of the cached one.
                    exchangeClientId = _store.OneCloudMigrationEnabled ? config.ClientID : _tokenClientID;

                }
                else
                {

                    exchangeClientId = _tokenClientID;
                    // Other tokens send the cached client ID. Without migration, the China URL is
                    // chosen only when that ID equals one of the two China social-login client IDs
                    // from config; an empty or other ID uses the standard token URL.
                    if (_store.OneCloudMigrationEnabled)
                    {
                        endpointURL = settingsManager.SessionManagementTokenUrl.URL;
                    }
                    else
                    {
                        // IDP flow changed back  from using Sub_Idp to idp so either idp (HPB) wechat chinaSocialLogin or Sub_IDP facebook apple google needs the above logic 

                        if (!string.IsNullOrEmpty(_tokenClientID)) // 10068 using static member fixes , not needed since flows changed back but will not hurt either 
                        {
                            if (_tokenClientID == config.GetHPBPChinaSocialLoginDevStagingClientId() || _tokenClientID == config.GetHPBPChinaSocialLoginProdClientId())
                            {
                                endpointURL = settingsManager.ChinaSessionManagementTokenUrl.URL;
                            }
                            else
                            {
                                endpointURL = settingsManager.SessionManagementTokenUrl.URL;
                            }
                        }
                        else
                        {
                            endpointURL = settingsManager.SessionManagementTokenUrl.URL;
                        }

                    }
                }

                // StackFrame(1) names the calling method for the log; building it costs a stack
                // walk on every pass.
                Log.Info("tokenRefreshWithHPBP: get refresh token  stack: " + new StackFrame(1, true).GetMethod().Name + ", IDP: " + iDP + ", endpointURL: " + endpointURL);
                Log.Info("tokenRefreshWithHPBP. Client:" + exchangeClientId);


                try
                {

                    builder = builder ?? GetHttpRequestBuilder(endpointURL);
                    // Cleared first so retries do not append a second copy of the fields; the body
                    // is grant_type=refresh_token&refresh_token=...&client_id=...
                    body.Clear();
                    body.Append("grant_type")
                    .Append("=")
                    .Append("refresh_token")
                    .Append("&");
                    body.Append("refresh_token")
                    .Append("=")
                    .Append(refreshToken.RefreshToken)
                    .Append("&");

                    body.Append("client_id")
                        .Append("=")
                        .Append(exchangeClientId);
                    bodyInBytes = Encoding.UTF8.GetBytes(body.ToString());

                    try
                    {
                        HttpWebRequest httpRequest = GetHttpWebRequestWrapper(builder);

                        try
                        {
                            // Sent with MakeHttpRequest and HandleHttpResponse directly instead of
                            // through SendDataToServer. That path would call HandleRenewToken and
                            // so validateTokenAndRenew, which would wait on the semaphore its
                            // caller already holds.
                            MakeHttpRequest(ref httpRequest, ref builder, ref bodyInBytes);
                            return HandleHttpResponse<T>(builder, httpRequest, out statusCode);
                        }
                        catch (WebException e)
                        {
                            // Runs before HandleWebException disposes the response, because it
                            // reads the status from e.Response; a 403 sets the auto-logout flag
                            // and leaves Forbidden in finalHTTPResponseCode.
                            HandleTokenRefreshWebException(e.Response, "Failed to refresh token", exchangeClientId, refreshToken.RefreshToken, out finalHTTPResponseCode);

                            var res = HandleWebException<T>(e, builder, out statusCode, out retry);
                            // The retry value from HandleWebException is replaced by the policy,
                            // so an error handler cannot force or veto a refresh retry.
                            retry = builder?.RetryPolicy.ShouldRetry() ?? false;

                            if (!retry)
                            {
                                // Returns whatever HandleWebException produced, typically default,
                                // with the status it read from the response.
                                return res;
                            }
                        }

                    }
                    catch (WebException e)
                    {
                        // Catches WebExceptions that escape the inner block, such as those thrown
                        // from request creation or from the handlers above. No result is parsed
                        // here; only the retry decision is made.
                        HandleTokenRefreshWebException(e.Response, e.Message, exchangeClientId, refreshToken.RefreshToken, out finalHTTPResponseCode);
                        retry = builder?.RetryPolicy.ShouldRetry() ?? false;
                    }
                }
                catch (Exception ex)
                {
                    // Any other failure, including one while deserializing the reply, reports
                    // Unused and may still retry if the policy allows.
                    statusCode = HttpStatusCode.Unused;
                    Log.Error("tokenRefreshWithHPBP Exception While processing the web response" );


                    // requestBuilder is used only for this log entry; callers in this class pass
                    // null.
                    if (requestBuilder != null)
                    {
                        requestBuilder.Logger?.LogHttpExcepton(requestBuilder, ex, "While processing the web response", HttpLogLevel.Error);
                    }

                    AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.TokenRefreshException, -1, ex.Message).ConfigureAwait(false);
                    VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in HttpRequestHelper while processing the web response : {ex}");
                    retry = builder?.RetryPolicy.ShouldRetry() ?? false;
                }
            } while (retry);

            // Reached only when a catch block decided not to retry; the typed result is then
            // default.
            statusCode = finalHTTPResponseCode;

            return default(T);

        }

        public virtual T tokenRefreshWithOneCloud<T>
            (HttpRequestBuilder requestBuilder,
            out HttpStatusCode statusCode)
        {
            byte[] bodyInBytes = null;
            HttpStatusCode finalHTTPResponseCode = HttpStatusCode.Unused;
            // Built with the current server stack, so the OneCloud URLs and exchange client ID
            // match that stack.
            SettingsManager settingsManager = new SettingsManager(_store.CurrentServerStack);
            HttpRequestBuilder builder = null;

            StringBuilder bodyBuilder = new StringBuilder();
            var welvavelConfig = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en");

            var retry = false;
            do
            {
                if (_store.IsAutoLoggedOut)
                {
                    Log.Error(string.Format("tokenRefreshWithOneCloud do not initiate refreshToken already logged out, logoutState:{0} for pkg:{1}",
                        _store.IsAutoLoggedOut, _store.Descriptor.ToString()));

                    statusCode = HttpStatusCode.Forbidden;
                    AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.TokenRefreshException, (int)statusCode, "Auto logged out").ConfigureAwait(false);

                    return default(T);
                }
                var refreshToken = _appSettingsHelper.GetSessionTokens();
                string endpointURL = string.Empty;

                // Check if WeChat Iam. Call appropriate url. getIDP not working as it returns null
                string iDP = IdentifyIDP(refreshToken.AccessToken);// case 10067: using new jwt parser

                string exchangeClientId = string.Empty;
                // The same IDP test as in the HPBP path picks the China URL with the config client
                // ID. Every other token goes to the OneCloud refresh URL with the OneCloud
                // exchange client ID, and the cached client ID is not consulted.
                if (!string.IsNullOrEmpty(iDP) && iDP.ToLower().Equals("wechat"))  // Added as part of 10041 device reg CR
                {
                    endpointURL = settingsManager.ChinaSessionManagementTokenUrl.URL;
                    exchangeClientId =  welvavelConfig.ClientID;

                }
                else
                {
                    endpointURL = settingsManager.OCTokenRefreshUrl.URL;
                    exchangeClientId = settingsManager.OneCloudTokenExchangeClientID;
                }

                Log.Info("tokenRefreshWithOneCloud: get refresh token  stack: " + new StackFrame(1, true).GetMethod().Name + ", IDP: " + iDP + ", endpointURL: " + endpointURL);
                Log.Info("tokenRefreshWithOneCloud. Client(Local Var):" + exchangeClientId + " Client(settingsManager):" + settingsManager.OneCloudTokenExchangeClientID);


                try
                {
                    builder = builder ?? GetHttpRequestBuilder(endpointURL);
                    // The body is built only on the first pass, since retry is false only then.
                    // Retries resend the same bytes, so tokens re-read on a retry do not change
                    // the request.
                    if (!retry)
                    {
                        bodyBuilder.Append("grant_type")
                        .Append("=")
                        .Append("refresh_token")
                        .Append("&");
                        bodyBuilder.Append("refresh_token")
                        .Append("=")
                        .Append(refreshToken.RefreshToken)
                        .Append("&");

                        bodyBuilder.Append("client_id")
                            .Append("=")
                            .Append(exchangeClientId);
                        bodyInBytes = Encoding.UTF8.GetBytes(bodyBuilder.ToString());
                        Log.Info("tokenRefreshWithOneCloud: Built body for call");
                    }

                    try
                    {
                        HttpWebRequest httpRequest = GetHttpWebRequestWrapper(builder);

                        try
                        {
                            MakeHttpRequest(ref httpRequest, ref builder, ref bodyInBytes);
                            return HandleHttpResponse<T>(builder, httpRequest, out statusCode);
                        }
                        catch (WebException e)
                        {
                            // Logs the cached _tokenClientID, not exchangeClientId, as the client
                            // of the failed call.
                            HandleTokenRefreshWebException(e.Response, "Failed to refresh token", _tokenClientID, refreshToken.RefreshToken, out finalHTTPResponseCode);

                            var res = HandleWebException<T>(e, builder, out statusCode, out retry);
                            retry = builder != null ? builder.RetryPolicy.ShouldRetry() : false;

                            if (!retry)
                            {
                                return res;
                            }
                        }

                    }
                    catch (WebException e)
                    {
                        HandleTokenRefreshWebException(e.Response, e.Message, _tokenClientID, refreshToken.RefreshToken, out finalHTTPResponseCode);
                        retry = builder != null ? builder.RetryPolicy.ShouldRetry() : false;
                    }
                }
                catch (Exception ex)
                {
                    statusCode = HttpStatusCode.Unused;
                    Log.Error("tokenRefreshWithOneCloud Exception While processing the web response");

                    if (requestBuilder != null)
                    {
                        requestBuilder.Logger?.LogHttpExcepton(requestBuilder, ex, "While processing the web response", HttpLogLevel.Error);
                    }

                    AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.TokenRefreshException, -1, ex.Message).ConfigureAwait(false);
                    VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in HttpRequestHelper while processing the web response : {ex}");
                    retry = builder != null ? builder.RetryPolicy.ShouldRetry() : false;
                }
            } while (retry);

            // Same exit rule as tokenRefreshWithHPBP: Forbidden after a 403, else Unused, with a
            // default result.
            statusCode = finalHTTPResponseCode;

            return default(T);

        }

        /// <summary>
        /// Reports a failed refresh and turns a 403 into auto-logout. It expects webResponse to be
        /// a non-null HttpWebResponse, since the status is read from it without a check.
        /// </summary>
        internal void HandleTokenRefreshWebException(WebResponse webResponse, string message, string clientID, string refreshToken, out HttpStatusCode statusCode)
        {
            // Only a 403 changes the out value; every other status leaves Unused.
            statusCode = HttpStatusCode.Unused;
            Log.Error("HandleTokenRefreshWebException Exception While processing the web response for GetHttpWebRequest. Message:" + message);
            var httpWebResponse = webResponse as HttpWebResponse;
            AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.TokenRefreshException, (int)httpWebResponse.StatusCode, message).ConfigureAwait(false);
            if (httpWebResponse.StatusCode == HttpStatusCode.Forbidden)
            {
                Log.Error(string.Format("HandleTokenRefreshWebException Forbidden response recieved. Triggering Auto Logout. status:{0}", httpWebResponse.StatusCode));
                // The refresh token is logged in full only outside production, and this detail is
                // logged only when a refresh token and a cached client ID both exist.
                if (!string.IsNullOrEmpty(refreshToken) && !string.IsNullOrEmpty(_tokenClientID))
                {
                    if (_store.CurrentServerStack != ServerStack.Production)
                    {
                        Log.Error("HandleTokenRefreshWebException:refTok:" + refreshToken + ", Cid:" + clientID);
                    }
                    else
                    {
                        Log.Error("HandleTokenRefreshWebException, Cid:" + clientID);
                    }
                }

                //HttpRequestHelper.Downloadtype for token revpocation uses XBL bearer and
                //send data to server will not trigger auto logout. There has to be side effect
                //to clean up caches when call like that come in.
                if (_store.Descriptor == ConstantsUnifiedLogin.AppDescriptor.UNIFIED_LOGIN)
                {
                    // The object is discarded at once, so any effect comes from its constructor;
                    // only the UNIFIED_LOGIN descriptor takes this step.
                    new AuthProvider(string.Empty, string.Empty, string.Empty, true);
                }
                // Set before the sign-out event is published, so the guards in SendDataToServer,
                // the refresh methods and ExchangedToken already refuse new work while handlers
                // run.
                _store.IsAutoLoggedOut = true;
                statusCode = HttpStatusCode.Forbidden;
                MenuSignOutEvent.Instance.Publish();
                TriggerAutoLogoutAnalytics();
            }
        }

        /// <summary>
        /// Fires the sign-out analytics without awaiting it; the catch only sees exceptions thrown
        /// before the task is returned.
        /// </summary>
        private static void TriggerAutoLogoutAnalytics()
        {
            try
            {
                AnalyticsBridge.SignOut("success - AutoLogout").ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("TriggerAutoLogoutAnalytics error: {0}", ex));
            }
        }

        /// <summary>
        /// SessionMagrOAthResponse here is a type parameter chosen by the caller, not the constants
        /// type. The builder passed in is rewritten into a form-encoded POST to the token-exchange
        /// URL with an empty body.
        /// </summary>
        internal SessionMagrOAthResponse ExchangeIsenTokenWithHPBP<SessionMagrOAthResponse>
            (HttpRequestBuilder requestBuilder,
                out HttpStatusCode statusCode)
        {
            // An empty array, not null, so MakeHttpRequest sends ContentLength 0.
            byte[] bodyInBytes = new byte[0];
            statusCode = HttpStatusCode.Unused;
            SettingsManager settingsManager = new SettingsManager();

            requestBuilder.Endpoint = settingsManager.SessionManagementTokenExchangeUrl.URL;
            requestBuilder.ContentType = "application/x-www-form-urlencoded";
            requestBuilder.Method = "POST";

            try
            {

                HttpWebRequest httpRequest = GetHttpWebRequestWrapper(requestBuilder);

                try
                {
                    // Only the body write is guarded here. A WebException from GetResponse happens
                    // in HandleHttpResponse below and lands in the outer catch, which reports
                    // Unused without a retry.
                    MakeHttpRequest(ref httpRequest, ref requestBuilder, ref bodyInBytes);

                }
                catch (WebException e)
                {
                    var res = HandleWebException<SessionMagrOAthResponse>(e, requestBuilder, out statusCode, out var retry);
                    AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.ExchangeIsenTokenWithHPBPException, (int)statusCode, e.Message).ConfigureAwait(false);
                    // Recurses with the same builder, so its RetryPolicy state limits the depth;
                    // HandleWebException and the policy must both agree to retry.
                    if (retry && requestBuilder.RetryPolicy.ShouldRetry())
                    {
                        return ExchangeIsenTokenWithHPBP<SessionMagrOAthResponse>(requestBuilder, out statusCode);
                    }
                    VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception in HttpRequestHelper While ExchangeIsenTokenWithHPBP : {e}");
                    return res;

                }
                return HandleHttpResponse<SessionMagrOAthResponse>(requestBuilder, httpRequest, out statusCode);
            }
            catch (Exception ex)
            {
                // Every other failure returns default with Unused and is tracked as an exchange
                // exception.
                statusCode = HttpStatusCode.Unused;
                requestBuilder.Logger?.LogHttpExcepton(requestBuilder, ex, "While processing the web response", HttpLogLevel.Error);
                AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.ExchangeIsenTokenWithHPBPException, -1, ex.Message).ConfigureAwait(false);
            }

            return default(SessionMagrOAthResponse);
        }


        /// <summary>
        /// Unix timestamps in seconds are a simple epoch-based description of time
        /// that can be easily transmitted over a network or be used as a canonical version for time comparison.
        ///  Unix time stamp is seconds after 1970, but ticks are tiny seconds after year 1, therefore there is a 1970 year difference.
        /// </summary>
        /// <param name="unixTime"></param>
        /// <returns></returns>
        public static DateTime FromUnixTimestamp(long unixTime)
        {
            // 621355968000000000 is the tick count of 1970-01-01, and one second is 10,000,000
            // ticks; for example, unixTime 60 gives 1970-01-01 00:01:00. The result has
            // DateTimeKind.Unspecified, and DateTime.Compare ignores Kind, so it compares directly
            // against DateTime.UtcNow.
            return new DateTime(621355968000000000L + (unixTime * 10000000L));
        }


        public virtual bool isTokenExpired(string expiry, string token)
        {
            // expiry must be numeric text; an empty string (no exp claim) makes long.Parse throw
            // to the caller.
            DateTime tokenExpiryTime = FromUnixTimestamp(long.Parse(expiry));
            DateTime nowTime = DateTime.UtcNow;

            var result = DateTime.Compare(tokenExpiryTime, nowTime);
            // The local clock decides first; if it says the token is still valid, no network call
            // is made.
            if (result <= 0) //Token expiry time is less than or equals to current time 
            {
                 
                 Log.Info("HttpRequestHelper: GetSessionManagerServerTime");
       
                    // When the local clock says expired, the session manager's clock gets the last
                    // word, so a local clock running ahead does not force a refresh.
                    var  getUTCTimeOutput = GlobalNetworkTimeHelperWrapper.GetSessionManagerServerTime(token);
                    // The status is text compared case-insensitively with OK; any other status
                    // counts as expired.
                    if (!getUTCTimeOutput.statusCode.ToLower().Equals(HttpStatusCode.OK.ToString().ToLower()))

                    {
                        return true; // unable to get the server time so return expired
                    }
                    //We need to get the server date from server time to compare with local date or else it might lead to issues when user's local date goes behind server date.
                    result = DateTime.Compare(tokenExpiryTime, getUTCTimeOutput.serverTime);

                    // Example: exp is 30 seconds before local now, but the server reports a time
                    // five minutes behind local now; the compare is then positive and the token is
                    // treated as valid.
                    if (result <= 0)/*UTC ticket time is less than or equals to current UTC time */
                    {
                        return true;
                    }
                    else if (result > 0) /*UTC ticket time is greater than current UTC time */
                    {
                        return false; //Time didnt updated on (windows 10 1803) so lets go ahead and use it
                    }
                    
                return true;
            }
            return false;

        }

        /// <summary>
        /// Checks the stored access token and refreshes it when needed. It returns true when a
        /// usable token is in place (refreshed, cached or still valid, including tokens whose
        /// issuer is not recognised). It returns false only when the exchange or refresh it
        /// attempted did not return 200.
        /// </summary>
        public bool checkTokenAndRenew()
        {
            Log.Info("-->checkTokenAndRenew: entry");
            bool reAuthenticationRequired = false;
            HttpStatusCode statusCode;
            ConstantsUnifiedLogin.SessionMagrOAthResponse sessionMagrAuthResult;
            string issuer = "";
            string expiry = "";
            double minutes = 0;
            Log.Info("checkTokenAndRenew stack: " + new StackFrame(1, true).GetMethod().Name);
            // The TokenRefreshMutex lock is taken before _sem, and they are released in reverse
            // order by the finally block and then the using.
            using (TokenRefreshMutex mutex = new TokenRefreshMutex())
            {
                mutex.GetLock(-1);
                Log.Info("checkTokenAndRenew: starting");
                bool semaphoreTaken = false;
                try
                {
                    // The access token is read from the stored session tokens on each call.
                    string token = _appSettingsHelper.GetSessionTokens().AccessToken;

                    if (_tokenClientID == "")
                    {
                        _tokenClientID = IdentifyClientId(token, _appSettingsHelper);
                    }
                    if (_store.OneCloudMigrationEnabled)
                    {
                        Log.Info("checkTokenAndRenew: clientid = " + _tokenClientID);
                        var config = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en");
                       
                        // A client ID that config.IsHorizonClientId accepts always goes through
                        // ExchangedToken and returns right away without any expiry check; the
                        // result is true only on a 200.
                        if (!(string.IsNullOrEmpty(_tokenClientID))  && config.IsHorizonClientId(_tokenClientID))
                        {
                            sessionMagrAuthResult = ExchangedToken<ConstantsUnifiedLogin.SessionMagrOAthResponse>(out statusCode);
                            if (statusCode == HttpStatusCode.OK)
                            {
                                cachedAuthProvider = new AuthProvider(sessionMagrAuthResult.access_token, "Bearer", sessionMagrAuthResult.refresh_token, true);
                                // The new token's client ID replaces the cache and is persisted by
                                // IdentifyClientId.
                                _tokenClientID = IdentifyClientId(sessionMagrAuthResult.access_token, _appSettingsHelper);
                                reAuthenticationRequired = true;
                                Log.Info("validateTokenAndRenew: force renew: success");
                            }
                            return reAuthenticationRequired;//No need to check token expiry if client is legacy WELVAVEL

                        }
                    }

                    // minutes stays 0 unless auto renew is on; it feeds only the auto-renew branch
                    // below.
                    if (_store.IsAutoRenewEnabled)
                    {
                        string issuerStr = "";
                        RefreshTokenRenewalService.Instance.CalculateTimeRemaining(token, out issuerStr, out minutes);

                    }

                    IdentifyIssuerAndExpiry(token, ref issuer, ref expiry);
                    Log.Info("checkTokenAndRenew: issuer: " + issuer);

                    bool issuerIsCorrect = IssuerIsCorrect(issuer);

                    // The full token is logged only outside the production stack.
                    if (!_store.IsProdStack)
                    {
                        Log.Info("checkTokenAndRenew: token:" + token);
                    }

                    // Auto renew refreshes whenever the minutes value from CalculateTimeRemaining
                    // is at most 60 * 1000 = 60000, whatever the token's exp; for example, 45
                    // qualifies, and so does 0.
                    if (_store.IsAutoRenewEnabled && issuerIsCorrect && minutes <= 60 * 1000 /*60 min * 1000 mill sec */)
                    {
                        // Taken only around an actual refresh; semaphoreTaken tells the finally
                        // block whether to release it.
                        _sem.Wait();
                        semaphoreTaken = true;
                        {
                            // Uses tokenRefreshWithHPBP whatever the OneCloud flag, through the
                            // replaceable _httpRequestHelper; the resulting tokens are cached on
                            // this instance.
                            sessionMagrAuthResult = _httpRequestHelper.tokenRefreshWithHPBP<ConstantsUnifiedLogin.SessionMagrOAthResponse>(null, out statusCode);
                            if (statusCode == HttpStatusCode.OK)
                            {
                                cachedAuthProvider = new AuthProvider(sessionMagrAuthResult.access_token, "Bearer", sessionMagrAuthResult.refresh_token, true);
                                reAuthenticationRequired = true;
                                Log.Info(string.Format("checkTokenAndRenew Refresh token status:{0}", statusCode));
                            }
                            else
                                Log.Info(string.Format("checkTokenAndRenew Refresh token status:{0}", statusCode));

                        }
                    }
                    else if (issuerIsCorrect && isTokenExpired(expiry, token))
                    {
                        // Here the token is expired by issuer and clock. Before refreshing, the
                        // token already cached on this instance by an earlier caller is checked,
                        // so callers queued on the semaphore reuse one refresh instead of each
                        // doing their own.
                        _sem.Wait();
                        semaphoreTaken = true;
                        Log.Info("checkTokenAndRenew: Semaphore Taken");
                        if (cachedAuthProvider != null)
                        {
                            Log.Info("validateTokenAndRenew:Cached refresh AuthProvider not null, check expiry. !!");
                            // Overwrites expiry and issuer with the cached token's claims when
                            // present; a missing claim keeps the stored token's value.
                            IdentifyIssuerAndExpiry(cachedAuthProvider.GetToken(), ref issuer, ref expiry);
                        }
                        else
                        {
                            Log.Info("validateTokenAndRenew:Cached refresh AuthProvider  null, Trigger refresh. !!");
                        }
                        if (_httpRequestHelper.isTokenExpired(expiry, cachedAuthProvider != null ? cachedAuthProvider.GetToken() : token))
                        {
                            // On this path the refresh method follows the OneCloud flag.
                            if (_store.OneCloudMigrationEnabled)
                            {
                                sessionMagrAuthResult = _httpRequestHelper.tokenRefreshWithOneCloud<ConstantsUnifiedLogin.SessionMagrOAthResponse>(null, out statusCode);
                            }
                            else
                            {
                                sessionMagrAuthResult = _httpRequestHelper.tokenRefreshWithHPBP<ConstantsUnifiedLogin.SessionMagrOAthResponse>(null, out statusCode);
                            }
                            if (statusCode == HttpStatusCode.OK)
                            {

                                cachedAuthProvider = new AuthProvider(sessionMagrAuthResult.access_token, "Bearer", sessionMagrAuthResult.refresh_token, true);
                                reAuthenticationRequired = true;
                                Log.Info(string.Format("checkTokenAndRenew Refresh token status:{0}", statusCode));
                            }
                            else
                                Log.Info(string.Format("checkTokenAndRenew Refresh token status:{0}", statusCode));

                        }
                        else

                        {
                            Log.Info("checkTokenAndRenew: Cached token not expired");

                            if (cachedAuthProvider != null)
                            {
                                var cachedToken = cachedAuthProvider.GetToken();
                                var cachedRefreshToken = cachedAuthProvider.GetRefreshToken();
                                // Writes the cached pair back through SetSessionTokens;
                                // validateTokenAndRenew does not do this in the matching case.
                                _appSettingsHelper.SetSessionTokens(cachedToken, cachedRefreshToken); // In this pass cached and previous are same but get correct client id too
                                Log.Info("checkTokenAndRenew: Cached token and cached refreshToken not expired");
                                if (!_store.IsProdStack)
                                {
                                    Log.Info("checkTokenAndRenew: Cached token not expired, tok:" + cachedToken + " !!");
                                }
                            }
                            // True even without a cached provider: the stored token was judged not
                            // expired on the second check, for example after the server clock
                            // disagreed with the local one.
                            reAuthenticationRequired = true;

                        }
                    }
                    else
                    {
                        // Also reached when the issuer is not recognised, so such tokens pass
                        // through untouched.
                        Log.Info("checkTokenAndRenew: Passed Token is not expired.");
                        reAuthenticationRequired = true;

                    }
                }
                finally
                {
                    // Released only when this call took it, so the early return of the exchange
                    // branch leaves the count unchanged.
                    if (semaphoreTaken)
                    {
                        _sem.Release();
                        Log.Info("checkTokenAndRenew: Semaphore Release");
                    }
                }
            }
             Log.Info("<--checkTokenAndRenew: exit");
            return reAuthenticationRequired;

        }

        /// <summary>
        /// Decides whether the stored access token can be used, refreshing it when needed, and
        /// returns one of four strings. failed and success (new tokens in the out values) are the
        /// two that HandleRenewToken acts on. cachedTokenNotExpired puts the cached tokens in the
        /// out values, and notExpired leaves them empty.
        /// </summary>
        public virtual string validateTokenAndRenew(string jwt, out string newAccessToken, out string newRefreshToken, bool forceRenew = false)
        {
            string validateTokenAndRenewResult = "failed"; // by default fail the validation if any steps fail in this method
            HttpStatusCode statusCode = HttpStatusCode.OK;
            ConstantsUnifiedLogin.SessionMagrOAthResponse sessionMagrAuthResult;
            string issuer = "";
            string expiry = "";
            CommonStore commonStore = new CommonStore();
            newAccessToken = "";
            newRefreshToken = "";
            Log.Info("--> validateTokenAndRenew");
            // Same lock order as checkTokenAndRenew: the mutex first, then _sem.
            using (TokenRefreshMutex mutex = new TokenRefreshMutex())
            {
                mutex.GetLock(-1);
                Log.Info("validateTokenAndRenew: starting");
                try
                {
                    // Unlike checkTokenAndRenew, this method holds _sem for its whole body,
                    // network refreshes included, so every renewal from SendDataToServer waits
                    // here while one refresh runs.
                    _sem.Wait();
                    Log.Debug("validateTokenAndRenew: Semaphore Taken.");
                    // The token comes from settings; when GetAccessToken returns null the result
                    // stays failed and no refresh is tried.
                    string token = _appSettingsHelper.GetAccessToken();

                    if (token != null)
                    {
                        Log.Info("validateTokenAndRenew stack: " + new StackFrame(1, true).GetMethod().Name);

                        if (string.IsNullOrEmpty(_tokenClientID))
                        {
                            _tokenClientID = IdentifyClientId(token, _appSettingsHelper);
                        }

                        // Client IDs that IsHorizonClientId accepts always go through
                        // ExchangedToken and skip the expiry logic; a failed exchange leaves the
                        // result failed with empty outputs.
                        if (_store.OneCloudMigrationEnabled)
                        {
                            var config = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en");
                            Log.Info("validateTokenAndRenew: clientid = " + _tokenClientID);
                            //Do not check for token expiry if client is legacy WELVAVEL
                            //as this would check on returned isenClientToken from WELVAVEL.
                            if (!(string.IsNullOrEmpty(_tokenClientID)) && config.IsHorizonClientId(_tokenClientID))
                            {
                                sessionMagrAuthResult = ExchangedToken<ConstantsUnifiedLogin.SessionMagrOAthResponse>(out statusCode);
                                if (statusCode == HttpStatusCode.OK)
                                {
                                    cachedAuthProvider = new AuthProvider(sessionMagrAuthResult.access_token, "Bearer", sessionMagrAuthResult.refresh_token, true);
                                    newAccessToken = sessionMagrAuthResult.access_token;
                                    newRefreshToken = sessionMagrAuthResult.refresh_token;
                                    _tokenClientID = IdentifyClientId(newAccessToken, _appSettingsHelper);

                                    validateTokenAndRenewResult = "success";
                                    Log.Info("validateTokenAndRenew: force renew: success");
                                }
                                return validateTokenAndRenewResult;
                            }
                        }

                        IdentifyIssuerAndExpiry(token, ref issuer, ref expiry);
                        Log.Info("validateTokenAndRenew , issuer:" + issuer + ", exp:" + expiry);

                        bool issuerIsCorrect = IssuerIsCorrect(issuer);

                        // A forced renew runs only for a recognised issuer, and even then only
                        // when CalculateTimeRemaining reports exactly 0 minutes left.
                        if (issuerIsCorrect && forceRenew)
                        {
                            Log.Info("validateTokenAndRenew: force renew");
                            double tokenRemainMinutes;
                            // This call also overwrites issuer with the service's own out value.
                            RefreshTokenRenewalService.Instance.CalculateTimeRemaining(token, out issuer, out tokenRemainMinutes);     
                            if (tokenRemainMinutes == 0) //PBI 10124 ID: 456 @REQ: Refresh token will not be called if there is more then X minutes remaining on the token
                            {
                                if (_store.OneCloudMigrationEnabled)
                                {
                                    sessionMagrAuthResult = _httpRequestHelper.tokenRefreshWithOneCloud<ConstantsUnifiedLogin.SessionMagrOAthResponse>(null, out statusCode);
                                }
                                else
                                {
                                    sessionMagrAuthResult = _httpRequestHelper.tokenRefreshWithHPBP<ConstantsUnifiedLogin.SessionMagrOAthResponse>(null, out statusCode);
                                }

                                if (statusCode == HttpStatusCode.OK)
                                {
                                    cachedAuthProvider = new AuthProvider(sessionMagrAuthResult.access_token, "Bearer", sessionMagrAuthResult.refresh_token, true);
                                    newAccessToken = sessionMagrAuthResult.access_token; //Return new token here
                                    newRefreshToken = sessionMagrAuthResult.refresh_token; //Return new refresh token here

                                    validateTokenAndRenewResult = "success";
                                    Log.Info("validateTokenAndRenew: force renew: success");
                                }
                                else
                                    Log.Info(string.Format("validateTokenAndRenew: force renew: failed, Refresh token status:{0}", statusCode));
                             }
                            else
                            {
                                // A skipped forced renew leaves the result at failed and the out
                                // values empty.
                                Log.Info(string.Format("validateTokenAndRenew: force renew skipped: token time remaining: {0}", tokenRemainMinutes));
                            }
                        }
                        else if (issuerIsCorrect && isTokenExpired(expiry, token))
                        {
                            Log.Info("validateTokenAndRenew: token expired.");
                            // As in checkTokenAndRenew, a token cached by an earlier caller is
                            // checked before refreshing.
                            if (cachedAuthProvider != null)
                            {
                                Log.Info("validateTokenAndRenew:Cached refresh AuthProvider not null, check expiry. !!");
                                IdentifyIssuerAndExpiry(cachedAuthProvider.GetToken(), ref issuer, ref expiry);
                                Log.Info("validateTokenAndRenew , issuer:" + issuer + ", exp:" + expiry);
                            }
                            else
                            {
                                Log.Info("validateTokenAndRenew:Cached refresh AuthProvider  null, Trigger refresh. !!");
                            }

                            // The cached token's expiry is used when a provider is cached;
                            // otherwise the stored token's expiry is checked again.
                            if (_httpRequestHelper.isTokenExpired(expiry, cachedAuthProvider?.GetToken() ?? token))
                            {
                                Log.Info("validateTokenAndRenew: Both Cached and provided token expired.");
                                if (_store.OneCloudMigrationEnabled)
                                {
                                    sessionMagrAuthResult = _httpRequestHelper.tokenRefreshWithOneCloud<ConstantsUnifiedLogin.SessionMagrOAthResponse>(null, out statusCode);
                                }
                                else
                                {
                                    sessionMagrAuthResult = _httpRequestHelper.tokenRefreshWithHPBP<ConstantsUnifiedLogin.SessionMagrOAthResponse>(null, out statusCode);
                                }

                            
                                if (statusCode == HttpStatusCode.OK)
                                {
                                    cachedAuthProvider = new AuthProvider(sessionMagrAuthResult.access_token, "Bearer", sessionMagrAuthResult.refresh_token, true);
                                    newAccessToken = sessionMagrAuthResult.access_token;
                                    newRefreshToken = sessionMagrAuthResult.refresh_token;

                                    validateTokenAndRenewResult = "success";
                                    Log.Info("validateTokenAndRenew: success");
                                }
                                else
                                    Log.Info(string.Format("validateTokenAndRenew: failed to renew token, status:{0}", statusCode));

                            }
                            else
                            {
                                //User should not get huge expiry time in 3600 sec,thats a 60 min window .
                                //May be use global server time to fix this
                                if (cachedAuthProvider != null)
                                {
                                    // The cached pair is handed to the caller, but
                                    // HandleRenewToken keeps the request's existing provider for
                                    // this result.
                                    newAccessToken = cachedAuthProvider.GetToken();
                                    newRefreshToken = cachedAuthProvider.GetRefreshToken();
                                }
                                validateTokenAndRenewResult = "cachedTokenNotExpired";
                                Log.Info("validateTokenAndRenew: Cached token not expired");
                            }
                        }
                        else
                        {
                            Log.Info("validateTokenAndRenew: Token Not expired.");
                            // A new CommonStore is read for the stack check instead of the static
                            // _store.
                            if (!commonStore.IsProdStack)
                            {
                                Log.Info("validateTokenAndRenew: Token Not expired. token:" + token);
                            }
                                
                            // Also the result for tokens whose issuer is not recognised.
                            validateTokenAndRenewResult = "notExpired";
                        }

                    }
                }
                finally
                {
                    // Always released, since this method always takes it; the mutex is released
                    // afterwards by the using.
                    _sem.Release();
                    Log.Debug("validateTokenAndRenew: Semaphore Released.");
                }
            }
            Log.Info("<-- validateTokenAndRenew");
            return validateTokenAndRenewResult;
        }
        /// <summary>
        /// Exchange the SessionToken for an OAuth2 token
        /// </summary>
        /// <param name="statusCode">The response code that was returned from the server</param>
        public virtual T ExchangedToken<T>(out HttpStatusCode statusCode)
        {
            // Not updated anywhere in this method, so a loop that ends without a response reports
            // Unused.
            HttpStatusCode finalHTTPResponseCode = HttpStatusCode.Unused;
            byte[] bodyInBytes = null;
            var welvavelConfig = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en");
            HttpRequestBuilder builder = null;
            SettingsManager settingsManager = new SettingsManager(_store.CurrentServerStack);
            // Tokens are read once before the loop, so every retry sends the same refresh token.
            var refreshToken = _appSettingsHelper.GetSessionTokens();
            string endpointURL = string.Empty;

            var retry = false;
            // The OneCloud exchange client ID is always the one sent; the cached client ID only
            // selects the endpoint.
            string exchangeClientId = settingsManager.OneCloudTokenExchangeClientID;

            do
            {
                if (_store.IsAutoLoggedOut)
                {
                    Log.Error(string.Format("ExchangedToken do not initiate refreshToken already logged out, logoutState:{0} for pkg:{1}",
                        _store.IsAutoLoggedOut, _store.Descriptor.ToString()));

                    statusCode = HttpStatusCode.Forbidden;
                    AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.TokenRefreshException, (int)statusCode, "Auto logged out").ConfigureAwait(false);

                    return default(T);
                }
                // Same client ID resolution as tokenRefreshWithHPBP: the cache, then the persisted
                // setting, then the access token's claims.
                if (_tokenClientID == "")
                {
                    Log.Info("ExchangedToken: get client ID");
                    _tokenClientID = _appSettingsHelper.GetClientID();

                    if (string.IsNullOrEmpty(_tokenClientID))
                    {
                        Log.Info("ExchangedToken: client ID in PubCache is empty, extract it from AccessToken");
                        _tokenClientID = IdentifyClientId(refreshToken.AccessToken, _appSettingsHelper);
                        Log.Info("ExchangedToken: client ID from token:" + _tokenClientID);
                        _appSettingsHelper.SetClientID(_tokenClientID);
                    }
                }
                // One of the two China social-login client IDs selects the OneCloud China exchange
                // URL; any other or empty ID uses the standard exchange URL. The builder keeps the
                // URL of the first pass.
                if (!string.IsNullOrEmpty(_tokenClientID) 
                    && (_tokenClientID == welvavelConfig.GetHPBPChinaSocialLoginDevStagingClientId() 
                    || _tokenClientID == welvavelConfig.GetHPBPChinaSocialLoginProdClientId()))
                {
                    endpointURL = settingsManager.OCChinaTokenExchangedUrl.URL;
                }
                else
                {
                    endpointURL = settingsManager.OCTokenExchangedUrl.URL;
                }

                try
                {
                   
                    StringBuilder body = new StringBuilder();
                    builder = builder ?? GetHttpRequestBuilder(endpointURL);

                    // The form carries refresh_token and client_id only, with no grant_type field.
                    body.Append("refresh_token")
                    .Append("=")
                    .Append(refreshToken.RefreshToken)
                    .Append("&");

                    body.Append("client_id")
                        .Append("=")
                        .Append(exchangeClientId);

                    bodyInBytes = Encoding.UTF8.GetBytes(body.ToString());

                    try
                    {
                        HttpWebRequest httpRequest = GetHttpWebRequestWrapper(builder);

                        try
                        {

                            // Sent directly, like the refresh methods, so no renewal check runs
                            // and _sem is not waited on again when validateTokenAndRenew calls
                            // this while holding it.
                            MakeHttpRequest(ref httpRequest, ref builder, ref bodyInBytes);
                            return HandleHttpResponse<T>(builder, httpRequest, out statusCode);
                        }
                        catch (WebException e)
                        {
                            var res = HandleWebException<T>(e, builder, out statusCode, out retry);
                            retry = builder != null ? builder.RetryPolicy.ShouldRetry() : false;

                            if (!retry)
                            {
                                return res;
                            }
                        }

                    }
                    catch (WebException)
                    {
                        // No status or analytics here; only the retry decision is made.
                        retry = builder != null ? builder.RetryPolicy.ShouldRetry() : false;
                    }
                }
                catch (Exception ex)
                {
                    statusCode = HttpStatusCode.Unused;
                    Log.Error("ExchangedToken Exception While processing the web response");

                    if (builder != null)
                    {
                        builder.Logger?.LogHttpExcepton(builder, ex, "While processing the web response", HttpLogLevel.Error);
                    }

                    VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in HttpRequestHelper while processing the web response : {ex}");
                    retry = builder != null ? builder.RetryPolicy.ShouldRetry() : false;
                }
            } while (retry);

            statusCode = finalHTTPResponseCode;

            return default(T);
        }

        /// <summary>
        /// Virtual seam over the shared settings storage; SendDataToServer, SendHttpRequest and
        /// HandleRenewToken read the server stack through it.
        /// </summary>
        internal virtual CommonSettings ReadCommonSettingsWrapper()
        {
            return CommonSettingsPublisherStorage.Instance.ReadCommonSettings();
        }

        /// <summary>
        /// Common entry for every typed request; the builder's Method must already be set. Each
        /// pass runs token renewal for ordinary endpoints, then SendHttpRequest, and repeats while
        /// that reports retry. The last pass's result and status are returned.
        /// </summary>
        internal static T SendDataToServer<T>(
            HttpRequestBuilder requestBuilder,
            out HttpStatusCode statusCode,
            HttpRequestHelper httpRequestHelper,
            byte[] body = null)
        {
            bool retry = false;
            // Read once per call; here its ServerStack only decides how much is logged about token
            // revocation.
            CommonSettings commonSettings = httpRequestHelper.ReadCommonSettingsWrapper();

            T result = default(T);
            statusCode = HttpStatusCode.Unused;
            Log.Info("SendDataToServer stack: " + new StackFrame(1, true).GetMethod().Name);
            do
            {
                Log.Info("SendDataToServer Recieved HTTP request from : "
                    + requestBuilder.Endpoint + ", method: "
                    + requestBuilder.Method.ToLower());

                // Revoke calls skip renewal, so the token being revoked is sent as it stands; its
                // value is logged only outside production.
                if (requestBuilder.Endpoint.Contains("/token/revoke"))
                {
                    if (commonSettings.ServerStack == ServerStack.Production)
                    {
                        Log.Info("SendDataToServer revoking token");
                    }
                    else
                    {
                        Log.Info("SendDataToServer: revoking token: " + _store.CacheTokenForRevoke);
                    }
                }

                else if (requestBuilder.Endpoint.EndsWith("/token")) // login portion From SignInGauntlet and SessionMangr oth both 
                {
                    // Endpoints ending in /token are token requests themselves and skip renewal,
                    // which also keeps them from waiting on the renewal semaphore.
                    Log.Info("SendDataToServer: requesting token");
                    //do nothing. Token refreshed already.
                }
                else
                {
                    // Once auto-logout has been triggered, ordinary endpoints stop at once with
                    // Forbidden.
                    if (_store.IsAutoLoggedOut)
                    {
                        Log.Error("Unified:SendDataToServer: already auto-logging out");
                        statusCode = HttpStatusCode.Forbidden;
                        httpRequestHelper.AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.SendDataToServerException, (int)statusCode, "Auto logged out").ConfigureAwait(false);
                        return default(T);
                    }

                    // Renewal runs on every pass, retries included, and may swap the builder's
                    // AuthProvider for one holding a new token.
                    string result1 = HandleRenewToken(requestBuilder, httpRequestHelper, out statusCode);
                    // On failed the request is not sent; statusCode is Forbidden when auto-logout
                    // caused it, else Unused.
                    if (result1 == "failed")
                    {
                        return default(T);
                    }
                }

                result = SendHttpRequest<T>(
                           requestBuilder,
                           httpRequestHelper,
                           out statusCode,
                           out retry,
                           body: body);

                // retry comes from CheckRetryAllowed, so 403 responses and the gamer-handle
                // validation URL never loop.
                if (retry)
                {
                    Log.Error("Unified:SendDataToServer: retrying");
                }
            } while (retry);

            return result;
        }


      

        /// <summary>
        /// Sends one attempt and returns the parsed result, or default together with a retry flag
        /// that SendDataToServer uses to loop.
        /// </summary>
        internal static T SendHttpRequest<T>(HttpRequestBuilder requestBuilder, HttpRequestHelper httpRequestHelper,
            out HttpStatusCode statusCode, out bool retry, byte[] body = null)
        {
            retry = false;
            // The settings manager is needed only so CheckRetryAllowed can recognise the
            // gamer-handle validation URL.
            SettingsManager settingsManager = new SettingsManager(httpRequestHelper.ReadCommonSettingsWrapper().ServerStack);

            HttpWebRequest httpRequest = httpRequestHelper.GetHttpWebRequestWrapper(requestBuilder);

            try
            {
                // Only these methods write a body; GET and HEAD never do, and MakeHttpRequest
                // needs a non-null body for PUT, POST and PATCH.
                switch (requestBuilder.Method.ToLower())
                {
                    case "put":
                    case "post":
                    case "patch":
                        // Write the request stream
                        httpRequestHelper.MakeHttpRequest(ref httpRequest, ref requestBuilder, ref body);
                        break;
                    case "delete":
                        // Some rest resources use the concept "if-match" where the body will have
                        // the etag. Otherwise, the preferred way is to use the header field for
                        // "if-match"
                        if (body != null)
                        {
                            // A DELETE writes a body only when one is given; the non-generic
                            // DeleteData overloads pass null for an empty body.
                            httpRequestHelper.MakeHttpRequest(ref httpRequest, ref requestBuilder, ref body);
                        }
                        break;
                }
                // Prepare response
                T result = httpRequestHelper.HandleHttpResponse<T>(requestBuilder, httpRequest, out statusCode);
                Log.Info($"Unified:SendDataToServer: output statusCode: {statusCode}");

                // A reply that did not throw but is not 200, such as 204 or 201, is tracked as an
                // error and passed to CheckRetryAllowed.
                if (statusCode != HttpStatusCode.OK)
                {
                    httpRequestHelper.AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.SendDataToServerException, (int)statusCode, "Error sending data to server").ConfigureAwait(false);
                    var result2 = CheckRetryAllowed<T>(requestBuilder, settingsManager, handleException: true, statusCode: ref statusCode, out retry);
                    Log.Info($"Unified:SendHttpRequest Is Retrying catch: HandleWebException retry value: {retry}, status: {statusCode}");

                    // Without a retry, the result of CheckRetryAllowed is returned. With one, the
                    // parsed result below is returned, but the loop in SendDataToServer sends
                    // again and keeps only the last pass.
                    if (!retry)
                    {
                        return result2;
                    }

                }
                return result;

            }
            catch (WebException we) // added 10067 max retry attempt limit 
            {
                Log.Info("Unified:SendHttpRequest HandleWebException");
                // Error replies arrive here because GetResponse throws on them; HandleWebException
                // reads the status and body before the retry check.
                T result2 = HandleWebException<T>(we, requestBuilder, out statusCode, out retry);
                httpRequestHelper.AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.SendDataToServerException, (int)statusCode, "Error sending data to server").ConfigureAwait(false);
                // handleException is false because the exception was already handled; this call
                // overwrites the retry flag set by HandleWebException or the builder's error
                // handler.
                CheckRetryAllowed<T>(requestBuilder, settingsManager, handleException: false, statusCode: ref statusCode, out retry);
                Log.Info($"Unified:SendHttpRequest Is Retrying catch: HandleWebException retry value: {retry}, status: {statusCode}");

                if (!retry)
                {
                    return result2;
                }
            }

            // Reached only when a retry was granted after an exception.
            return default(T);
        }

        /// <summary>
        /// Grants a retry unless the status is 403 or the endpoint contains the gamer-handle
        /// validation URL. In every other case the builder's RetryPolicy decides, and ShouldRetry
        /// is called only then.
        /// </summary>
        internal static T CheckRetryAllowed<T>(HttpRequestBuilder requestBuilder, SettingsManager settingsManager,
            bool handleException, ref HttpStatusCode statusCode, out bool retryAllowed)
        {
            T result = default(T);
            retryAllowed = false;
            if (statusCode != HttpStatusCode.Forbidden
                && !requestBuilder.Endpoint.ToString().Contains(settingsManager.SessionManagementGamerHandleValidationUrl.URL.ToString())
                )
            {
                if (handleException)
                {
                    // With handleException true, HandleWebException is given a WebException with
                    // no response, so statusCode becomes Unused and the result default.
                    result = HandleWebException<T>(
                       new WebException(),
                       requestBuilder,
                       out statusCode, out var _);
                    Log.Info($"Unified:SendHttpReq: CheckRetryAllowed: HandleWebException status: {statusCode}");
                }

                // Each call consults the policy once, so how many retries happen is up to that
                // policy's own state.
                if (requestBuilder.RetryPolicy.ShouldRetry())
                {
                    Log.Info($"Unified:SendHttpReq: CheckRetryAllowed: yes");
                    retryAllowed = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Calls GetResponse and turns the reply into T: the raw response for HttpWebResponse, the
        /// body text for string, or a Json.NET object for other types. Error statuses usually make
        /// GetResponse throw a WebException, and SendHttpRequest then sends them to
        /// HandleWebException instead.
        /// </summary>
        internal virtual T HandleHttpResponse<T>(HttpRequestBuilder builder, HttpWebRequest httpRequest, out HttpStatusCode responseCode)
        {
            SettingsManager settingsManager = new SettingsManager(_store.CurrentServerStack);

            Log.Info("Enter Unified:HandleHttpResponse:");
            var response = httpRequest.GetResponse() as HttpWebResponse;
            // A raw HttpWebResponse is handed to the caller undisposed; the caller owns it.
            using (typeof(T) == typeof(HttpWebResponse) ? null : response)
            {
                Log.Info($"Unified:HandleHttpResponse: request-id headers: {response.Headers}, " +
                        $"   {httpRequest.RequestUri}");
                // The x-request-id of every reply is stored in the shared store, as an empty
                // string when the header is missing, so it holds the latest reply's ID.
                _store.CurrentRequestId = response.Headers?.Get("x-request-id");
                _store.CurrentRequestId = _store.CurrentRequestId ?? string.Empty;
                Log.Info($"Unified:HandleHttpResponse: request-id: {_store.CurrentRequestId}, url = {httpRequest.RequestUri}");
                responseCode = response.StatusCode;
                var t1 = typeof(T);
                Log.Info($"Unified:HandleHttpResponse: output statusCode: {responseCode}, contentLen = {response.ContentLength}");

                // Convert.ChangeType returns the response object itself, since it already has the
                // target type.
                if (t1 == typeof(HttpWebResponse))
                {
                    Log.Info("Exit Unified:HandleHttpResponse:");
                    return (T)Convert.ChangeType(response, t1);
                }
                else if (responseCode < HttpStatusCode.BadRequest) // response code less than 400
                {
                    // newer signin method sends back a body and dl lib cannot do it.
                    if (response.ContentLength != 0)
                    {
                        // ContentLength is -1 when the length is unknown, as with chunked replies,
                        // so those bodies are read too; a 0 length or an empty body returns
                        // default.
                        var stream = response.GetResponseStream();
                        var reader = new StreamReader(stream);
                        string theResponse = reader.ReadToEnd();

                        if (theResponse.Length > 0)
                        {
                            builder.Logger?.LogReponse(
                                builder,
                                response.Headers,
                                responseCode,
                                "Response: " + theResponse,
                                HttpLogLevel.Info);

                            // string gets the raw body; any other type is deserialized, for
                            // example {"a":1} into an object whose property a is 1.
                            if (t1 == typeof(string))
                            {
                                Log.Info("Exit Unified:HandleHttpResponse: for contentLength is greater than 0 or equal to -1");
                                return (T)Convert.ChangeType(theResponse, t1);
                            }
                            else
                            {
                                T response1 = JsonConvert.DeserializeObject<T>(theResponse);
                                Log.Info($"Exit Unified:HandleHttpResponse: {response1}");
                                return response1;
                            }
                        }
                    }
                }
                else if (responseCode == HttpStatusCode.Forbidden)
                {
                    // A 403 body is only logged, and the method still returns default.
                    if (response.ContentLength != 0)
                    {
                        var stream = response.GetResponseStream();
                        var reader = new StreamReader(stream);
                        string theResponse = reader.ReadToEnd();
                        if (theResponse.Length > 0)
                        {
                            Log.Info($"Unified:HandleHttpResponse: Forbidden: response body: " + theResponse);
                        }
                    }

                    builder.Logger?.LogReponse(
                                            builder,
                                            response.Headers,
                                            responseCode,
                                            "Reason: " + response.StatusDescription,
                                            HttpLogLevel.Info);
                    Log.Info($"Unified:HandleHttpResponse: responseCode 403. Reason: " + response.StatusDescription);
                }
                else
                {
                    builder.Logger?.LogReponse(
                                builder,
                                response.Headers,
                                responseCode,
                                "Reason: " + response.StatusDescription,
                                HttpLogLevel.Info);
                    Log.Info($"Unified:HandleHttpResponse: responseCode greater than 400. Reason: " + response.StatusDescription);
                }

                Log.Info("Exit Unified:HandleHttpResponse:");
                // Also the result for 2xx and 3xx replies with an empty body.
                return default(T);
            }
        }

        /// <summary>
        /// Handles web exception thrown by the underlying web request.
        /// Can set retry flag to true to decide if a retry should be attempted
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e">WebException passed to the method</param>
        /// <param name="requestBuilder">the request that resulted in the exception</param>
        /// <param name="responseCode">the response code to be returned</param>
        /// <param name="retry">should retry flag to decide if a retry should be attempted</param>
        /// <returns></returns>
        private static T HandleWebException<T>(WebException e, HttpRequestBuilder requestBuilder,
            out HttpStatusCode responseCode, out bool retry)
        {

            // Logs the exception, then disposes the error response when done; both using blocks
            // wrap the same object.
            requestBuilder.Logger?.LogHttpExcepton(requestBuilder, e, "", HttpLogLevel.Error);
            using (var webResponse = e.Response)
            {
                using (HttpWebResponse httpResponse = (HttpWebResponse)webResponse)
                {
                    // retry stays false unless the builder's ErrorHandler sets it.
                    retry = false;
                    if (httpResponse != null)
                    {
                        // When the exception carries a response, its status becomes the call's
                        // status and its x-request-id becomes the shared request ID. The ID is
                        // cleared first, so a missing header leaves it empty.
                        responseCode = httpResponse.StatusCode;
                        Log.Info($"Unified:HandleWebException response not null. statusCode: {responseCode}, method: {requestBuilder.Method}, endpoint: {requestBuilder.Endpoint} ");
                        _store.CurrentRequestId = string.Empty;
                        if (httpResponse.Headers != null)

                        {
                            Log.Info($"Unified:HandleWebException: request-id headers: {httpResponse.Headers}");
                            var requestId = httpResponse.Headers.Get("x-request-id");
                            _store.CurrentRequestId = string.IsNullOrEmpty(requestId) ? string.Empty : requestId;
                            Log.Info($"Unified:HandleWebException: request-id: {_store.CurrentRequestId}");
                        }

                        // A web exception can also contain a HttpWebResponse with a non error
                        // state of code, lets just pass it like its a good response
                        if (responseCode < HttpStatusCode.BadRequest)
                        {
                            // try to read the body of the response anyways
                            var stream = httpResponse.GetResponseStream();
                            // A status below 400 inside an exception is parsed exactly like a
                            // normal reply.
                            var reader = new StreamReader(stream);
                            string response = reader.ReadToEnd();

                            var t1 = typeof(T);
                            if (t1 == typeof(string))
                            {
                                return (T)Convert.ChangeType(response, t1);
                            }
                            else
                            {
                                return JsonConvert.DeserializeObject<T>(response);
                            }
                        }
                        //Bug 10050 has feedback for get handle deleted case. In get response also we are seeing the error message.
                        // Need to web exception is thrown for put and get.
                        else if (responseCode == HttpStatusCode.BadRequest)
                        {
                            // For these endpoints a 400 body is returned to the caller, as a
                            // string or deserialized, so error details reach it. For example, a
                            // PATCH to /users/me rejected with 400 returns its JSON body, while a
                            // 400 GET of /users/me falls through to the error handler.
                            if (requestBuilder.Endpoint.Contains("/updateUserInfo") 
                                || requestBuilder.Endpoint.Contains("/validateGamerHandle")
                                || requestBuilder.Endpoint.Contains("/gamestream/api/social/updateRelatedUsers")
                                || (requestBuilder.Endpoint.Contains("/users/me") && requestBuilder.Method.ToLower() == "patch") )
                            {
                                var stream = httpResponse.GetResponseStream();
                                var reader = new StreamReader(stream);
                                string response = reader.ReadToEnd();

                                requestBuilder.Logger?.LogReponse(
                                                builder: requestBuilder,
                                                responseHeaders: httpResponse.Headers,
                                                responseCode: responseCode,
                                                body: "Response: " + response,
                                                logLevel: HttpLogLevel.Info);

                                var t1 = typeof(T);
                                if (t1 == typeof(string))
                                {
                                    return (T)Convert.ChangeType(response, t1);
                                }
                                else
                                {
                                    return JsonConvert.DeserializeObject<T>(response);
                                }
                            }
                        }

                        // A handler that returns true ends the call with default and whatever
                        // retry it set; the caller's CheckRetryAllowed may still replace that
                        // retry value.
                        if (requestBuilder.ErrorHandler != null &&
                            requestBuilder.ErrorHandler.HandleErrorResponse(requestBuilder, httpResponse, out retry))
                        {
                            return default(T);
                        }
                        else
                        {
                            // Unhandled errors have their body read only for the log; the result
                            // is default.
                            var stream = httpResponse.GetResponseStream();
                            var reader = new StreamReader(stream);
                            string response = reader.ReadToEnd();

                            requestBuilder.Logger?.LogReponse(
                                builder: requestBuilder,
                                responseHeaders: httpResponse.Headers,
                                responseCode: responseCode,
                                body: "Response: " + response,
                                logLevel: HttpLogLevel.Info);
                        }

                    }
                    else
                    {
                        // No response, as with a timeout or a name-resolution failure, reports
                        // Unused.
                        responseCode = HttpStatusCode.Unused;
                        requestBuilder.Logger?.LogHttpExcepton(requestBuilder, e, "response is null", HttpLogLevel.Error);
                        Log.Info($"Unified:HandleWebException response is Null. statusCode: {responseCode}");
                    }
                 }
            }
                
            return default(T);

        }

        internal virtual HttpWebRequest GetHttpWebRequestWrapper(HttpRequestBuilder requestBuilder)
        {
            return GetHttpWebRequest(requestBuilder);
        }

        /// <summary>
        /// Gets the basic rest web request for a server based method
        /// </summary>
        /// <param name="requestBuilder">The url of the web request to the server</param>
        /// <returns>HttpWebRequest that can be used to actually send a request</returns>
        private static HttpWebRequest GetHttpWebRequest(HttpRequestBuilder requestBuilder)
        {
            // The user agent comes from a new CommonStore.
            CommonStore commonStore = new CommonStore();
            var welvavelConfig = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en");
            Log.Info("GetHttpWebRequest. userAgent: " + commonStore.UserAgent);
            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(requestBuilder.Endpoint);
            httpRequest.UserAgent = commonStore.UserAgent;
            httpRequest.ContentType = requestBuilder.ContentType;
            // Accept is fixed to application/json; MakeHttpRequest replaces it with the builder's
            // AcceptType when a body is written.
            httpRequest.Accept = "application/json";
            httpRequest.CachePolicy = WebRequest.DefaultCachePolicy;
            // Uses the system proxy and the default cache policy.
            httpRequest.Proxy = WebRequest.GetSystemWebProxy();
            httpRequest.Method = requestBuilder.Method;
            // The builder's certificate callback is attached to this request only, not to the
            // process-wide ServicePointManager.
            httpRequest.ServerCertificateValidationCallback += requestBuilder.CertvalidationCallback;
            if (requestBuilder.AuthProvider != null)
            {
                // Auth headers are added first, then the builder's own headers are added on top.
                httpRequest.Headers.Add(BuildAuthorizationHeader(requestBuilder));
            }

            if (requestBuilder.Headers != null)
            {
                httpRequest.Headers.Add(requestBuilder.Headers);
            }

            return httpRequest;
        }

        #endregion



        #region basic convenience methods
        public static HttpStatusCode DeleteData(
            HttpRequestBuilder requestBuilder)
        {
            // An empty array, which the overload below turns into null so no body is written.
            return DeleteData(requestBuilder, new byte[] { });
        }

        public static HttpStatusCode DeleteData(
            HttpRequestBuilder requestBuiler,
            string body)
        {
            return DeleteData(requestBuiler, Encoding.UTF8.GetBytes(body));
        }

        public static HttpStatusCode DeleteData(
            HttpRequestBuilder requestBuiler,
            byte[] body)
        {
            requestBuiler.Method = "DELETE";

            // Empty bodies become null, so SendHttpRequest skips writing a body and no
            // ContentLength is set for the DELETE.
            if (body.Length == 0)
            {
                body = null;
            }

            // Only the status is returned; the body is read as a string and dropped.
            SendDataToServer<string>(requestBuiler, out HttpStatusCode statusCode, Instance, body);

            return statusCode;
        }

        #endregion

        /// <summary>
        /// Lazily created shared instance used by all static request methods; it is separate from
        /// _httpRequestHelper.
        /// </summary>
        private static HttpRequestHelper _instance;
        private static object _syncObj = new object();

        /// <summary>
        /// We found singleton helps in not overwriting the token refreshed in thread 1 with the token reaching the
        /// planned HTTP request on thread 2, right after thread one refreshed the Xbl managedUserCache for token. 
        /// Had we tried to create a new instance to send http request in order to not touch the cache or consume singleton, that would
        /// fall into recursive call for HTTP request and endless loop.
        /// </summary>
        public static HttpRequestHelper Instance  // singletons with state are difficult with multithreading
        {
            get
            {
                // Double-checked: the lock is taken only while the instance is still null, and the
                // second check inside it stops two threads from each creating one.
                if(null == _instance)
                {
                    lock(_syncObj)
                    {
                        if(null == _instance)
                        {
                            _instance = new HttpRequestHelper();
                        }
                    }
                }

                return _instance;
            }
        }

        public static void AutoRenewLock()
        {

            try
            {
                // Blocks until the semaphore is free; exceptions are swallowed, so a failed wait
                // returns as if the lock were held.
                autoRenewSem.Wait();
            }
            catch (Exception)
            {
            }
        }

        public static void AutoRenewRelease()
        {

            try
            {
                // Must be paired with one AutoRenewLock. With this constructor the count is not
                // capped at 1, so an unpaired release would let two callers in at once.
                autoRenewSem.Release();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs validateTokenAndRenew for one ordinary request and puts a renewed token on that
        /// request's builder only. It returns the validation string, or failed when validation
        /// throws. The out status is Unused, except Forbidden after auto-logout.
        /// </summary>
        private static string HandleRenewToken(HttpRequestBuilder requestBuilder, HttpRequestHelper httpRequestHelper, out HttpStatusCode statusCode)
        {
            string result = "failed";
             statusCode = HttpStatusCode.Unused;
            string bearerToken = string.Empty;
            // With no provider, or a null token, the logged bearer value is empty.
            if (requestBuilder != null && requestBuilder.AuthProvider != null)
            {
                bearerToken = requestBuilder.AuthProvider.GetToken();
                bearerToken = string.IsNullOrEmpty(bearerToken) ? string.Empty : bearerToken;
            }
            var commonSettings = httpRequestHelper.ReadCommonSettingsWrapper();       
            if (commonSettings.ServerStack != ServerStack.Production)
            {
                Log.Info("SendDataToServer: token: " + bearerToken);
            }       

            try
            {
                string newAccessToken, newRefreshToken;
                // forceRenew is false, so a refresh happens only when the token is judged expired;
                // this call waits on the shared semaphore and may block during another caller's
                // refresh.
                result = httpRequestHelper.validateTokenAndRenew(bearerToken, out newAccessToken, out newRefreshToken, false);
                Log.Info("Unified: Token Refresh: " + result);
                // Only success changes the builder; for cachedTokenNotExpired and notExpired the
                // request keeps its original provider and token.
                if (result == "success")
                {
                    if (commonSettings.ServerStack != ServerStack.Production)
                    {
                        Log.Info("Unified: Token Refresh Successful, Token: " + newAccessToken + ", refresh: " + newRefreshToken);
                    }
                    // we need to only change the authprovider we do not want to affect any storage
                    AuthProvider authProvider = new AuthProvider(newAccessToken, "Bearer", newRefreshToken);
                    requestBuilder.AuthProvider = authProvider; // no interested in setToken , we only want to set the new authprovider used for the same request 
                }
                else if (result == "failed")
                {
                    // A failed renewal stops the request in SendDataToServer either way;
                    // auto-logout only changes the status to Forbidden.
                    if (_store.IsAutoLoggedOut)
                    {

                        Log.Error($"Unified: Token Refresh Failed: auto-logout triggered");
                        statusCode = HttpStatusCode.Forbidden;
                    }
                    else
                    {
                        Log.Error($"Unified: Token Refresh Failed");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions leave result at failed, so the request is not sent.
                if (requestBuilder != null)
                {
                    requestBuilder.Logger?.LogHttpExcepton(requestBuilder, ex, "While trying to get the response", HttpLogLevel.Error);
                }

                httpRequestHelper.AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.SendDataToServerException, -1, ex.Message).ConfigureAwait(false);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in HttpRequestHelper while trying to get the response : {ex}");
            }

            return result;
        }
    }
}
