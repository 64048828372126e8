using IXVEVO.UnifiedLogin.Models;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Services;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using HttpMultipartParser;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IdentityModel.Tokens.Jwt;
using IXVEVO.Omen.Core.Analytics;

using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace IXVEVO.Omen.Core.Utilities
{
    public class HttpRequestHelper
    {
        private static readonly bool LOG_HEADERS = false;
        /// <summary>
        /// Holds the user agent
        /// </summary>
        public static string UserAgent { get; set; } = String.Empty;
        private static readonly OCCCommonStore  _store = new OCCCommonStore();

        private static WebHeaderCollection BuildAuthorizationHeader(HttpRequestBuilder requestBuilder)
        {
            WebHeaderCollection headers = new WebHeaderCollection();
            String AccessToken = requestBuilder.AuthProvider.GetToken();
            if (AccessToken != null)
            {
                // Under the migration toggle, these three endpoint paths take the auth value as a
                // Client-ID header instead of Authorization. GetHttpWebRequest makes the same path
                // test, so both places must be kept in step.
                if (FeatureToggle.Instance.ShouldEnableOneCloudMigration() && (requestBuilder.Endpoint.Contains("/api/applist/games") || requestBuilder.Endpoint.Contains("/api/content") || requestBuilder.Endpoint.Contains("/api/thirdParty/session/userInfo"))) {
                    headers.Add("Client-ID", requestBuilder.AuthProvider.GetAuthHeader());

                } else {
                    headers.Add("Authorization", requestBuilder.AuthProvider.GetAuthHeader());
                }
                // SkipCreatingUser is only sent when a token exists, alongside whichever auth
                // header was chosen.
                headers.Add("SkipCreatingUser", "true");
          
            }
            else
            {
                // Nothing is added when the provider has no token, so the request goes out
                // unauthenticated.
                CoreUtilitiesLogger.LogInfo("BuildAuthorizationHeader Null AccTok: " + AccessToken);
            }
            return headers;
        }

        private static readonly object _refreshTokenLock = new object();
        private static OCCAuthProvider cachedAuthProvider = null;

        /// <summary>
        /// Requests and downloads data of the provided type from the current endpoint
        /// </summary>
        /// <typeparam name="T">Type of data being requested</typeparam>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <returns>Requested data of the given type T</returns>
        public static T DownloadType<T>(HttpRequestBuilder requestBuilder)
        {
            HttpStatusCode responseCode;
            return DownloadType<T>(requestBuilder, out responseCode);
        }
        /// <summary>
        /// Requests and downloads data of the provided type from the current endpoint
        /// </summary>
        /// <typeparam name="T">Type of data being requested</typeparam>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="responseCode">The resulting HTTP status code returned by the server</param>
        /// <returns>Requested data of the given type T</returns>
        public static T DownloadType<T>(HttpRequestBuilder requestBuilders, out HttpStatusCode responseCode)
        {
            requestBuilders.Method = "GET";
            T result = SendDataToServer<T>(requestBuilders, out responseCode);
            return result;
        }

       

        /// <summary>
        /// Requests and downloads data of the provided type from the current endpoint
        /// NOTE: The HTTP Status Code is optional and ignored for this call
        /// </summary>
        /// <typeparam name="T">Type of data being requested</typeparam>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <returns>Requested data of the given type T</returns>
        public static T GetData<T>(HttpRequestBuilder requestBuilders, out HttpStatusCode responseCode)
        {
            requestBuilders.Method = "GET";
            T result = SendDataToServer<T>(requestBuilders, out responseCode);
            return result;
        }
        /// <summary>
        /// Posts the given body to the passed endpoint and return the response
        /// NOTE: The HTTP Status Code is optional and ignored for this call
        /// </summary>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">The byte array data to transmit to the endpoint</param>
        /// <returns>Returns whether or not the post access the given status codes</returns>
        public static HttpStatusCode PostData(HttpRequestBuilder requestBuilder, String body)
        {
            return PostData(requestBuilder, System.Text.Encoding.UTF8.GetBytes(body));
        }
        /// <summary>
        /// Posts the given body to the passed endpoint and return the response
        /// NOTE: The HTTP Status Code is optional and ignored for this call
        /// </summary>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">The byte array data to transmit to the endpoint</param>
        /// <returns>Returns whether or not the post access the given status codes</returns>
        public static HttpStatusCode PostData(HttpRequestBuilder requestBuilder, byte[] body)
        {
            HttpStatusCode unused;
            PostData<String>(requestBuilder, body, out unused);
            return unused;
        }

        /// <summary>
        /// Posts the given body to the passed endpoint and return the response of the given type
        /// </summary>
        /// <typeparam name="T">The return type of the expected response object</typeparam>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">The byte array data to transmit to the endpoint</param>
        /// <param name="responseCode">The resulting HTTP status code returned by the server</param>
        /// <returns>Returns whether or not the post access the given status codes</returns>
        public static T PostData<T>(HttpRequestBuilder requestBuiler, byte[] body, out HttpStatusCode statusCode)
        {
            requestBuiler.Method = "POST";
            T result = SendDataToServer<T>(requestBuiler, out statusCode, body);
            return result;
        }

        /// <summary>
        /// Posts the given body to the passed endpoint and return the response of the given type
        /// </summary>
        /// <typeparam name="T">The return type of the expected response object</typeparam>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">The string data to transmit to the endpoint</param>
        /// <param name="responseCode">The resulting HTTP status code returned by the server</param>
        /// <returns>Returns whether or not the post access the given status codes</returns>
        public static T PostData<T>(HttpRequestBuilder requestBuiler, String body, out HttpStatusCode statusCode)
        {
            return PostData<T>(requestBuiler, System.Text.Encoding.UTF8.GetBytes(body), out statusCode);
        }

        /// <summary>
        /// Update the data located at the endpoint with the passed body and return the response
        /// </summary>
        /// <typeparam name="T">The return type of the expected response object</typeparam>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">The string data to transmit to the endpoint</param>
        /// <param name="responseCode">The resulting HTTP status code returned by the server</param>
        /// <returns>Returns whether or not the update access the given status codes</returns>
        public static T PutData<T>(HttpRequestBuilder requestBuiler, String body, out HttpStatusCode statusCode)
        {
            return PutData<T>(requestBuiler, System.Text.Encoding.UTF8.GetBytes(body), out statusCode);
        }

        /// <summary>
        /// Update the data located at the endpoint with the passed body and return the response
        /// </summary>
        /// <typeparam name="T">The return type of the expected response object</typeparam>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">The byte array data to transmit to the endpoint</param>
        /// <param name="responseCode">The resulting HTTP status code returned by the server</param>
        /// <returns>Returns whether or not the update access the given status codes</returns>
        public static T PutData<T>(HttpRequestBuilder requestBuilder, byte[] body, out HttpStatusCode statusCode)
        {
            requestBuilder.Method = "PUT";
            T result = SendDataToServer<T>(requestBuilder, out statusCode, body);
            return result;
        }

        /// <summary>
        /// Update the data located at the endpoint with the passed body and return the response
        /// </summary>
        /// <typeparam name="T">The return type of the expected response object</typeparam>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">The string data to transmit to the endpoint</param>
        /// <param name="responseCode">The resulting HTTP status code returned by the server</param>
        /// <returns>Returns whether or not the update access the given status codes</returns>
        public static T PatchData<T>(HttpRequestBuilder requestBuiler, String body, out HttpStatusCode statusCode)
        {
            return PatchData<T>(requestBuiler, System.Text.Encoding.UTF8.GetBytes(body), out statusCode);
        }

        /// <summary>
        /// Update the data located at the endpoint with the passed body and return the response
        /// </summary>
        /// <typeparam name="T">The return type of the expected response object</typeparam>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">The byte array data to transmit to the endpoint</param>
        /// <param name="responseCode">The resulting HTTP status code returned by the server</param>
        /// <returns>Returns whether or not the update access the given status codes</returns>
        public static T PatchData<T>(HttpRequestBuilder requestBuilder, byte[] body, out HttpStatusCode statusCode)
        {
            requestBuilder.Method = "PATCH";
            T result = SendDataToServer<T>(requestBuilder, out statusCode, body);
            return result;
        }      

        /// <summary>
        /// Uploads one or more files to the endpoint as a multipart request
        /// </summary>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="filePaths">The system paths of the files to upload</param>
        /// <returns></returns>
        public static async Task<bool> UploadFilesToServer(HttpRequestBuilder requestBuilder, List<String> filePaths, Func<String, String> fileNamehandler = null)
        {
            // The boundary is made unique per call from the current time in file-time ticks.
            var boundary = $"------{DateTime.Now.ToFileTimeUtc()}";
            MultipartFormDataContent content = new MultipartFormDataContent(boundary);
            HttpStatusCode statusCode;
            try
            {
                requestBuilder.Logger?.Info($"Uploading file to url: {requestBuilder.Endpoint}");
                global::System.Net.Http.HttpClient client = new global::System.Net.Http.HttpClient();
                var httpRequest =
                     new HttpRequestMessage
                     {
                         RequestUri = new Uri(requestBuilder.Endpoint),
                         Method = HttpMethod.Post,
                     }
                ;
                // overriding request headers
                for (int cnt = 0; cnt < requestBuilder.Headers.Count; cnt++)
                {
                    String key = requestBuilder.Headers.GetKey(cnt);
                    String value = requestBuilder.Headers.Get(key);
                    httpRequest.Headers.Add(key, value);
                }

                // Renewal must run before the token is read, so the upload uses any refreshed
                // provider.
                UpdateTokenIfNeeded(requestBuilder);
                string accessToken = requestBuilder.AuthProvider?.GetToken();

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                // Every file is added under the same "file" field and labelled image/png, whatever
                // its real type. Assigning Content on each pass is harmless because the same
                // multipart object is reused.
                foreach (String filePath in filePaths)
                {
                    var fileContent = new StreamContent(global::System.IO.File.OpenRead(filePath));
                    if (fileNamehandler != null)
                    {
                        content.Add(fileContent, "file", fileNamehandler(filePath));
                    }
                    else
                    {
                        content.Add(fileContent, "file", global::System.IO.Path.GetFileName(filePath));
                    }
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue("image/png");
                    httpRequest.Content = content;
                }

                // The long timeout allows for large or slow uploads. HttpClient defaults to 100
                // seconds.
                client.Timeout = TimeSpan.FromMinutes(48);

                var httpResponseMessage = await client.SendAsync(httpRequest);
                
                var httpStatusCode = httpResponseMessage.StatusCode;
                statusCode = httpStatusCode;
                requestBuilder.Logger?.Info($"DONE uploading file to url:  {requestBuilder.Endpoint}");
                if (httpStatusCode != HttpStatusCode.OK)
                {
                    requestBuilder.Logger?.Info($"Failed to upload file: httpstatus code: {httpStatusCode}");
                }
                // A 404 is counted as success, as is 200. Any other status returns false.
                return (httpStatusCode == HttpStatusCode.OK || httpStatusCode == HttpStatusCode.NotFound);
            }
            catch (WebException we)
            {
                HandleWebException<string>(we, requestBuilder, out statusCode, out bool _);
            }
            catch (Exception ex)
            {
                requestBuilder.Logger?.Info($"Get error while uploading file {requestBuilder.Endpoint} and Exception  {ex}");
            }
            finally
            {
                // Disposing each part also closes the file streams opened by File.OpenRead above.
                foreach (var cont in content)
                {
                    cont.Dispose();
                }
            }

            return false;
        }

        public static async Task<bool> DownloadIconFromServer(HttpRequestBuilder requestBuilder, string pathToFile, string fileId)
        {
            // The file id is appended as a path segment. The builder's Endpoint is changed
            // permanently, so retries and later reuse see the extended URL.
            requestBuilder.Endpoint = requestBuilder.Endpoint + "/" + fileId;
            return await DownloadIconsFromServer(requestBuilder, pathToFile);
        }

        /// <summary>
        /// Recieves one or more files from the endpoint and writes them to local disk
        /// NOTE: Endpoint must return a valid multipart response
        /// </summary>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="pathToFile">The system path to write all the files to</param>
        /// <returns></returns>
        public static async Task<bool> DownloadIconsFromServer(HttpRequestBuilder requestBuilder, string pathToFile)
        {
            HttpStatusCode statusCode = HttpStatusCode.ExpectationFailed;
            Exception excpetion = null;
            int res = 0;
            requestBuilder.Logger?.Info($"Downloading file from url: {requestBuilder.Endpoint}");
            try
            {
                requestBuilder.Method = "GET";
                UpdateTokenIfNeeded(requestBuilder);
                var httpRequest = GetHttpWebRequest(requestBuilder);
                httpRequest.Accept = "application/json;";
                HttpRequestCachePolicy noCachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                httpRequest.CachePolicy = noCachePolicy;
                using (var response = httpRequest.GetResponse() as HttpWebResponse)
                {
                var res1 = new HttpResponseMessage(response.StatusCode).IsSuccessStatusCode;
                if (res1)
                {
                    // response is not null, succeded and 200
                    var respstr = response.GetResponseStream();
                    // The reply must be multipart/form-data, or the parser throws and the method
                    // returns false.
                    MultipartFormDataParser file = MultipartFormDataParser.Parse(respstr);

                    // We need to keep track of what file names we recieved so we can overwite if need be
                    var fileNames = new List<String>(file.Files.Select(x => x.FileName).ToList());

                    // Loop through all of the returned files, using FileName to write them to:
                    // 1) the respective key name on disk
                    // 2) which directory the key will be written to if needed as set by the relativePath query header
                    foreach (var file2write in file.Files)
                    {
                        var name = file2write.FileName;
                        var pathToWrite = pathToFile + "\\" + name;
                        // Names from the server are confined to pathToFile, so names containing
                        // ".." or rooted paths are skipped rather than written elsewhere.
                        if (!IsPathInsideFolder(pathToFile, pathToWrite))
                        {
                            requestBuilder.Logger?.Info($"Skipping file with invalid name: {name}");
                            continue;
                        }
                        // The first part with a given name deletes any existing file. Later parts
                        // with the same name then append to it, because the name has been removed
                        // from the list.
                        if (fileNames.Contains(name))
                        {
                            global::System.IO.File.Delete(pathToWrite);
                            fileNames.RemoveAll(x => x == name);
                        }

                        // Append mode is what lets duplicate-named parts concatenate. A file that
                        // survived from earlier is removed above before the first write.
                        using (var fileStream = global::System.IO.File.Open(pathToWrite, FileMode.Append, FileAccess.Write))
                        {
                            var data = file2write.Data;
                            data.CopyTo(fileStream);
                            data.Flush();
                            fileStream.Dispose();
                        }
                    }
                }
                return res1;
                }
            }
            catch (WebException we)
            {
                excpetion = we;
                res = 1;

            }
            catch (Exception ex)
            {
                requestBuilder.Logger?.Info($"Get error while downloading file {requestBuilder.Endpoint} and Exception  {ex}");
            }

            if (res == 1) {
                bool retry;
                // Only WebExceptions can lead to a retry, and only while the builder's RetryPolicy
                // allows another attempt. Each retry repeats the token check and the request.
                HandleWebException<string>((WebException)excpetion, requestBuilder, out statusCode, out retry);

               
                if (retry && requestBuilder.RetryPolicy.ShouldRetry()) {
                    requestBuilder.Logger?.Info("retrying the request");
                    return await DownloadIconsFromServer(requestBuilder, pathToFile);
                }

            }
            return false;
        }

        private static bool IsPathInsideFolder(string folder, string path)
        {
            string root = global::System.IO.Path.GetFullPath(folder + "\\");
            string fullPath = global::System.IO.Path.GetFullPath(path);
            // The length check rejects the folder itself. The case-insensitive prefix match fits
            // Windows paths, and the trailing separator stops "C:\a" from matching "C:\ab".
            return fullPath.Length > root.Length && fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public static async Task<Dictionary<string, MultiPart>> DownloadContentFromServer(HttpRequestBuilder requestBuilder)
        {
            return await Task.Run(async () => {

                Dictionary<string, MultiPart> content = new Dictionary<string, MultiPart>();
                requestBuilder.Logger?.Info($"Downloading file from url: {requestBuilder.Endpoint}");
                try
                {
                    requestBuilder.Method = "GET";
                    var httpRequest = GetHttpWebRequest(requestBuilder);
                    using (var response = httpRequest.GetResponse() as HttpWebResponse)
                    {
                    var res = new HttpResponseMessage(response.StatusCode).IsSuccessStatusCode;
                    if (res)
                    {
                        // response is not null, succeded and 200
                        var respstr = response.GetResponseStream();
                        MultipartFormDataParser file = await MultipartFormDataParser.ParseAsync(respstr);

                        var fileNames = new List<String>(file.Files.Select(x => x.FileName).ToList());
                        foreach (var m in file.Files)
                        {
                            // Dictionary.Add throws on two parts sharing a Name. The outer catch
                            // then logs it and returns whatever was collected before the
                            // duplicate.
                            content.Add(m.Name, new MultiPart { FileName = m.FileName, Name = m.Name,Data = m.Data});
                        }
                    }
                    return content;
                    }
                }
                catch (WebException we)
                {
                    HttpStatusCode code;
                    HandleWebException<string>(we, requestBuilder, out code, out var _);
                    return content;

                }
                catch (Exception ex)
                {
                    requestBuilder.Logger?.Info($"Get error while downloading file {requestBuilder.Endpoint} and Exception  {ex}");
                }

                return content;
            });
        }

        /// <summary>
        /// Downloads a single file from the server and saves it to specific location on disk 
        /// </summary>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="filePath">The system path to write the file to</param>
        /// <returns></returns>
        public static async Task<HttpStatusCode> DownloadSingleFileToDisk(HttpRequestBuilder requestBuilder, string filePath)
        {
            HttpStatusCode statusCode = HttpStatusCode.Unused;
            if (requestBuilder.Logger != null)
            {
                requestBuilder.Logger.Info($"DownloadSingleFileToDisk url: {requestBuilder.Endpoint}");
            }
            else
            {
                CoreUtilitiesLogger.LogInfo($"DownloadSingleFileToDisk url : {requestBuilder.Endpoint}");
            }
            try
            {
                requestBuilder.Method = "GET";
        
                var httpRequest = GetHttpWebRequest(requestBuilder);
                var response = httpRequest.GetResponse() as HttpWebResponse;
                statusCode = response.StatusCode;
                CoreUtilitiesLogger.LogInfo($"DownloadSingleFileToDisk statusCode : {statusCode} filePath {filePath}");
                if (statusCode == HttpStatusCode.OK)
                {
                    CoreUtilitiesLogger.LogInfo("DownloadSingleFileToDisk if");
                    using (var respStream = response.GetResponseStream())
                    {
                        // The file is opened in append mode, so an existing file at filePath grows
                        // rather than being replaced. Callers must remove it first if they want a
                        // fresh copy.
                        using (var fileStream = global::System.IO.File.Open(filePath, FileMode.Append, FileAccess.Write))
                        {
                            CoreUtilitiesLogger.LogInfo("DownloadSingleFileToDisk Copying to file stream filePath " + filePath);
                            await respStream.CopyToAsync(fileStream);
                            fileStream.Flush();
                            CoreUtilitiesLogger.LogInfo("DownloadSingleFileToDisk Copying to file stream DONE filePath " + filePath);
                        }
                    }
                }
                return statusCode;
            }
            catch (WebException we)
            {
                // Error statuses reach here as WebExceptions. The code they carry is returned, or
                // Unused when there was no reply.
                HandleWebException<string>(we, requestBuilder, out statusCode, out var _);
                return statusCode;
            }

            catch (Exception ex)
            {
                requestBuilder.Logger?.Info($"Get error while downloading file {requestBuilder.Endpoint} and Exception  {ex}");
            }

            return statusCode;

        }
       
        private static void MakeHttpRequest(ref HttpWebRequest httpRequest, ref HttpRequestBuilder requestBuilder, ref byte[] body)
        {
            // ContentLength must be set before GetRequestStream, because HttpWebRequest fixes the
            // header once the stream is opened.
            httpRequest.ContentLength = body.Length;
            httpRequest.ContentType = requestBuilder.ContentType;
            httpRequest.Accept = requestBuilder.AcceptType;

            var requestStream = httpRequest.GetRequestStream();
            requestStream.Write(body, 0, body.Length);
            requestStream.Close();
        }

        /// <summary>
        /// Only tokens the handler can read are inspected. Unreadable input leaves issuer and
        /// expiry as they were, and the "exp" value stays a string of Unix seconds.
        /// </summary>
        public static void IdentifyIssuerAndExpiry(string jwt, ref string issuer, ref string expiry)
        {
            JwtSecurityTokenHandler jwt_handler = new JwtSecurityTokenHandler();
            HttpRequestBuilder requestBuilder = new HttpRequestBuilder();

            try
            {
                if (jwt_handler.CanReadToken(jwt))
                {
                    foreach (global::System.Security.Claims.Claim claim in jwt_handler.ReadJwtToken(jwt).Claims)
                    {
                        if (claim.Type == "iss")
                        {
                            issuer = claim.Value;

                        }
                        if (claim.Type == "exp")
                        {
                            expiry = claim.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                requestBuilder.Logger?.LogHttpExcepton(requestBuilder, ex, "While processing the JWT token", HttpLogLevel.Error);
            }
        }

        /// <summary>
        /// The method always returns true. The ids are empty strings when the token is unreadable
        /// or lacks the claims.
        /// </summary>
        public static bool IdentifyWelvavelUserId(string jwt, out String userID, out string horizonUserId)
        {
            string welvavelUserID = string.Empty;
            string horizonUId = string.Empty;
            try
            {
                CoreUtilitiesLogger.LogInfo("IdentifyWelvavelUserId");
                JwtSecurityTokenHandler jwt_handler = new JwtSecurityTokenHandler();
                if (jwt_handler.CanReadToken(jwt))
                {                    
                    foreach (global::System.Security.Claims.Claim claim in jwt_handler.ReadJwtToken(jwt).Claims)
                    {
                        if (claim.Type == "welvavel_user_id")
                        {
                            welvavelUserID = claim.Value;
                            CoreUtilitiesLogger.LogInfo("welvavel_user_id set");
                        }
                        if (claim.Type == "user_id")
                        {
                            horizonUId = claim.Value;
                            CoreUtilitiesLogger.LogInfo("user_id set");

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CoreUtilitiesLogger.LogInfo("SendDataToServer Recieved HTTP request from : " + ex.Message);
            }
            userID = welvavelUserID;
            horizonUserId = horizonUId;
            CoreUtilitiesLogger.LogInfo("Http request helper userID=" + userID + ", hUserId="+ horizonUserId);
            return true;
        }

        /// <summary>
        /// Converts Unix time to a DateTime object.
        /// </summary>
        /// <param name="unixTime">The Unix time to convert.</param>
        public static DateTime FromUnixTimestamp(long unixTime)
        {
            // 621355968000000000 is the tick count of 1970-01-01 and each second is 10,000,000
            // ticks, so 1,700,000,000 becomes 621355968000000000 + 17,000,000,000,000,000 ticks.
            // The result has DateTimeKind.Unspecified and is compared against UTC times by its
            // callers.
            return new DateTime(621355968000000000 + (unixTime * 10000000));
        }

        private static bool IsTokenExpired(string expiry, string token)
        {
            // Int64.Parse throws on an empty or non-numeric expiry. That happens when
            // IdentifyIssuerAndExpiry could not read an "exp" claim, so callers must only reach
            // this after IssuerIsCorrect has passed.
            DateTime dt_expiry = FromUnixTimestamp(Int64.Parse(expiry));
            DateTime currentTimeFromNTPNIST = DateTime.UtcNow;

            // The local clock is only a first filter. A token is reported expired only when the
            // local UTC time says so and the session server also confirms it, or when the server
            // time cannot be fetched.
            if (DateTime.Compare(dt_expiry, currentTimeFromNTPNIST) <= 0)
            {
                GlobalNetworkTimeHelper serverDateHelper = new GlobalNetworkTimeHelper();
                SessionServerTimeResponse response = serverDateHelper.GetSessionManagerServerTime(token);
                // Any non-OK status from the time service is treated as expired. This errs towards
                // refreshing rather than sending a possibly stale token.
                if (!response.statusCode.ToLower().Equals(HttpStatusCode.OK.ToString().ToLower()))
                {
                    return true;
                }
                else if (DateTime.Compare(dt_expiry, response.serverTime) <= 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static readonly global::IXVEVO.UnifiedLogin.Utilities.HttpRequestHelper _httpRequestHelper = new global::IXVEVO.UnifiedLogin.Utilities.HttpRequestHelper();

        private static  void UpdateTokenIfNeeded(HttpRequestBuilder requestBuilder)
        {
            CoreUtilitiesLogger.LogInfo("SendDataToServer Recieved HTTP request from : " + requestBuilder.Endpoint);
            string issuer = "";
            string expiry = "";
            String newAccessToken = "";
            String newRefreshToken = "";
            // The lock serialises every token check and refresh across threads. Concurrent
            // requests then trigger at most one renewal, and the rest pick up cachedAuthProvider
            // afterwards.
            lock (_refreshTokenLock)
            {
                string accessToken = requestBuilder.AuthProvider?.GetToken();

                // issuer and expiry are passed by ref and only overwritten when the claims are
                // found. If the token cannot be read, they keep their previous values, which start
                // out empty here.
                IdentifyIssuerAndExpiry(accessToken, ref issuer, ref expiry);
                CoreUtilitiesLogger.LogInfo("Recieved HTTP request check lock and issuer:" + issuer);

                // The cached provider is consulted only when the caller's own token is both from a
                // recognised issuer and expired.
                if (_httpRequestHelper.IssuerIsCorrect(issuer) && IsTokenExpired(expiry, accessToken))
                {
                    requestBuilder.Logger?.Info("Recieved Token expired !!. Check Cached token.");

                    if (cachedAuthProvider != null)
                    {
                        requestBuilder.Logger?.Info("Cached refresh AuthProvider not null, check expiry.!!");

                        // This reuses issuer and expiry for the cached token. If that token lacks
                        // a claim, the caller's values from the earlier parse stay in place.
                        IdentifyIssuerAndExpiry(cachedAuthProvider.GetToken(), ref issuer, ref expiry);
                    }
                    else
                    {
                        requestBuilder.Logger?.Info("Cached refresh AuthProvider  null, Trigger refresh. !!");
                    }

                    // The expiry tested here belongs to the cached token when one exists, and to
                    // the caller's token otherwise. The server-time check likewise uses whichever
                    // of those tokens is current.
                    if (_httpRequestHelper.IssuerIsCorrect(issuer) && IsTokenExpired(expiry, cachedAuthProvider != null ? cachedAuthProvider.GetToken() : accessToken))
                    {
                        requestBuilder.Logger?.Info("Cached token expired, call unified for refreshing token. !!");

                        // Renewal always starts from the caller's original access token, even when
                        // a cached provider exists.
                        string status = _httpRequestHelper.validateTokenAndRenew(accessToken, out newAccessToken, out newRefreshToken, false);

                        // Both "success" and "cachedTokennotExpired" mean newAccessToken and
                        // newRefreshToken were filled in by validateTokenAndRenew. Both outcomes
                        // replace the shared cache and this builder's provider.
                        if (status == "success" || status == "cachedTokennotExpired")
                        {
                            if (status == "success")
                            {
                                requestBuilder.Logger?.Info("Token Refresh Successful");
                            }
                            else
                            {
                                requestBuilder.Logger?.Info(" Use Cached Refresh Token");
                            }
                            requestBuilder.Logger?.Info(" Writing new refreshed Token to AuthProvider");

                            cachedAuthProvider = new OCCAuthProvider(newAccessToken, newRefreshToken);
                            requestBuilder.AuthProvider = cachedAuthProvider;
                        }
                        else if (status == "notExpired")
                        {
                            requestBuilder.Logger?.Info("SendDataToServer: Token Not Expired.");
                            // On "notExpired" the tokens come from the stored session rather than
                            // the out parameters, which are left as empty strings in that case.
                            SessionTokens sessionTokens = new global::IXVEVO.UnifiedLogin.Utilities.AppSettingsHelper().GetSessionTokens();
                            cachedAuthProvider = new OCCAuthProvider(sessionTokens.AccessToken, sessionTokens.RefreshToken);
                            requestBuilder.AuthProvider = cachedAuthProvider;
                        }
                        else if (status == "failed")
                        {
                            requestBuilder.Logger?.Info("SendDataToServer: Token Refresh Failed.");
                        }
                    }
                    else
                    {
                        requestBuilder.Logger?.Info("Cached Token not expired, refreshing of Token not required.");
                        // The builder is switched to the shared cached provider, so later requests
                        // made with this builder use the newer token.
                        requestBuilder.AuthProvider = cachedAuthProvider;
                    }
                }
                else
                {
                    requestBuilder.Logger?.Info("Recieved Token not expired !!");
                }
            }
            requestBuilder.Logger?.Info("Token refreshing done. Release Semaphore.");

        }
  
        private static T SendDataToServer<T>(HttpRequestBuilder requestBuilder, out HttpStatusCode statusCode, byte[] body = null)
        {
            HttpStatusCode webCode = HttpStatusCode.Unused;
            // Token renewal runs before the request is built, because GetHttpWebRequest reads the
            // provider's current token into the headers. Requests without a provider are sent
            // as-is.
            if (requestBuilder.AuthProvider != null)
            {
                 UpdateTokenIfNeeded(requestBuilder);
            }
            try
            {
                var httpRequest = GetHttpWebRequest(requestBuilder);

                try
                {
                    // PUT, POST and PATCH always write a body, so body must not be null for them
                    // or MakeHttpRequest throws on body.Length. DELETE writes one only when a body
                    // was supplied. GET never writes one.
                    switch (requestBuilder.Method.ToLower())
                    {
                        case "put":
                        case "post":
                        case "patch":
                            MakeHttpRequest(ref httpRequest, ref requestBuilder, ref body);
                            break;
                        case "delete":
                            if (body != null)
                            {
                                MakeHttpRequest(ref httpRequest, ref requestBuilder, ref body);
                            }
                            break;
                    }
                    // WebException is handled here so that 4xx and 5xx replies, which
                    // HttpWebRequest raises as exceptions, still yield a status code and possibly
                    // a parsed body.
                    return HandleHttpResponse<T>(requestBuilder, httpRequest, out statusCode);
                }
                catch (WebException we)
                {
                    return HandleWebException<T>(we, requestBuilder, out statusCode, out bool _);
                }
                catch (Exception e)
                {
                    requestBuilder.Logger?.LogHttpExcepton(requestBuilder, e, "While processing the web response", HttpLogLevel.Error);
                    GAExecptionProcessor.SendGAException($"{requestBuilder.Endpoint} While processing the web response, Ex:  {e.Message}");
                }
            }
            catch (Exception e)
            {
                requestBuilder.Logger?.LogHttpExcepton(requestBuilder, e, "While trying to get the response", HttpLogLevel.Error);
                GAExecptionProcessor.SendGAException($"{requestBuilder.Endpoint} While trying to get the response, Ex:  {e.Message}");
            }
            // This point is reached only after a non-web failure, so statusCode reports Unused and
            // the result is default(T).
            statusCode = webCode;
            return default(T);
        }

        private static T HandleHttpResponse<T>(HttpRequestBuilder builder, HttpWebRequest httpRequest, out HttpStatusCode responseCode)
        {
            using (var response = httpRequest.GetResponse() as HttpWebResponse)
            {
                responseCode = response.StatusCode;
                Type type = typeof(T);

                // A caller asking for HttpWebResponse gets the response object itself. It is
                // disposed when the using block exits, so its stream cannot be read afterwards.
                if (type == typeof(HttpWebResponse))
                {
                    return (T)Convert.ChangeType(response, typeof(T));
                }

                // Codes below 400 are deserialised. Codes of 400 and above only log the status
                // description and return default(T).
                if ((int)responseCode < 400) // 400 is for bad request errors
                {
                    // A ContentLength of -1 means the length is unknown, as with chunked replies,
                    // so the body is still read. Zero skips reading and returns default(T).
                    if (response.ContentLength > 0 || response.ContentLength == -1)
                    {
                        Stream dataStream = response.GetResponseStream();

                        // decompress data using GZip stream reader
                        if (response.ContentEncoding == "gzip")
                            dataStream = new GZipStream(response.GetResponseStream(), CompressionMode.Decompress);

                        string message = new StreamReader(dataStream).ReadToEnd();
                        // An empty body returns default(T), even though the status was a success.
                        if (message.Length > 0)
                        {
                            builder.Logger?.LogReponse(builder, response.Headers, responseCode, "Response: " + message, HttpLogLevel.Info);
                            if (type == typeof(String))
                            {
                                return (T)Convert.ChangeType(message, type);
                            }
                            else
                            {
                                if (FeatureToggle.Instance.ShouldEnableHpbpLogin())
                                {
                                   T cc =  JsonConvert.DeserializeObject<T>(message);

                                    // Only a GET to the session user-info URL gets this extra
                                    // pass. The last entry in the "emails" array becomes
                                    // respModel.email.
                                    if (httpRequest.Address.Equals(_store.SessionManagementUserInfoUrl.URL) && httpRequest.Method == "GET") {
                                         string email = "";
                             
                                      
                                        var respModel = JsonConvert.DeserializeObject<SessionMagrUserInfoResponse>(message);
                                        JObject o = JObject.Parse(message);
                                        try
                                        {
                                            foreach (JObject history in (JArray)o["emails"])
                                            {
                                                
                                                email = history.GetValue("email").ToString();
                                             }
                                            respModel.Email = email;
                                            // Convert.ChangeType requires IConvertible unless T is
                                            // already SessionMagrUserInfoResponse. A missing or
                                            // malformed "emails" array falls into the catch and
                                            // yields default(T).
                                            return (T)Convert.ChangeType(respModel, typeof(T));

                                        } catch (Exception)
                                        {
                                            return default(T);
                                        }
                                    }
                                    return cc;

                                }
                                else
                                {
                                    return JsonConvert.DeserializeObject<T>(message);
                                }
                            }
                        }
                    }
                }
                else
                {
                    builder.Logger?.LogReponse(builder, response.Headers, responseCode, "Reason: " + response.StatusDescription, HttpLogLevel.Info);
                }
                return default(T);
            }
        }

        private static T HandleWebException<T>(WebException e, HttpRequestBuilder requestBuilder, out HttpStatusCode responseCode, out bool retry)
        {
            requestBuilder.Logger?.LogHttpExcepton(requestBuilder, e, "", HttpLogLevel.Error);
            // e.Response is null for failures with no HTTP reply, such as DNS, connect or TLS
            // errors. Those are reported as Unused further down.
            using (var resp = e.Response)
            {
                using (var webResponse = (HttpWebResponse)resp)
                {
                    // retry is always false here, so callers that loop on it never retry based on
                    // this result alone.
                    retry = false;
                    if (webResponse != null)
                    {
                        responseCode = webResponse.StatusCode;
                        if ((int)responseCode < 400) // 400 is for bad request errors
                        {
                            string message = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();

                            var type = typeof(T);
                            if (type == typeof(String))
                            {
                                return (T)Convert.ChangeType(message, type);
                            }
                            else
                            {
                                return JsonConvert.DeserializeObject<T>(message);
                            }
                        }
                        else
                        {
                            // Validate GamerHandle, Validate Bio, PFP and Update User: the bad request body is handled on UI
                            if (responseCode == HttpStatusCode.BadRequest)
                            {
                                // For these endpoints a 400 body carries validation messages that
                                // the UI shows, so it is parsed and returned. Every other error
                                // code returns default(T).
                                if (requestBuilder.Endpoint.Contains(Constants.UpdateUserInfoEndpointPath) || requestBuilder.Endpoint.Contains(Constants.ValidateGamerHandleEndpointPath) || requestBuilder.Endpoint.Contains(Constants.ValidateGalleryEndpointPath))
                                {
                                    var badRequestValue = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
                                    requestBuilder.Logger?.LogReponse(requestBuilder, webResponse.Headers, responseCode, "Response: " + badRequestValue, HttpLogLevel.Info);

                                    Type type = typeof(T);
                                    if (type == typeof(String))
                                    {
                                        return (T)Convert.ChangeType(badRequestValue, type);
                                    }
                                    else
                                    {
                                        return JsonConvert.DeserializeObject<T>(badRequestValue);
                                    }
                                }
                            }

                            // Other error bodies are read only so they can be logged.
                            var returnValue = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
                            requestBuilder.Logger?.LogReponse(requestBuilder, webResponse.Headers, responseCode, "Response: " + returnValue, HttpLogLevel.Info);
                        }

                    }
                    else
                    {
                        responseCode = HttpStatusCode.Unused;
                        requestBuilder.Logger?.LogHttpExcepton(requestBuilder, e, "response is null", HttpLogLevel.Error);
                        GAExecptionProcessor.SendGAException($"{requestBuilder.Endpoint} response is null, Ex:  {e.Message}");
                    }
                   
                    return default(T);
                }
            }
        }

        private static HttpWebRequest GetHttpWebRequest(HttpRequestBuilder requestBuilder)
        {
            var httpRequest = (HttpWebRequest)global::System.Net.WebRequest.Create(requestBuilder.Endpoint);
            httpRequest.UserAgent = UserAgent;
            httpRequest.ContentType = requestBuilder.ContentType;
            httpRequest.Accept = "application/json";
            httpRequest.CachePolicy = global::System.Net.WebRequest.DefaultCachePolicy;
            httpRequest.Proxy = global::System.Net.WebRequest.GetSystemWebProxy();
            httpRequest.Method = requestBuilder.Method;
            // The builder's certificate callback is attached per request, with += so it is added
            // to any handler already present.
            httpRequest.ServerCertificateValidationCallback += requestBuilder.CertvalidationCallback;
            httpRequest.Headers.Add("AppVersion_OGH", PackageVersion.GetCurrentVersion());
            httpRequest.AutomaticDecompression = DecompressionMethods.GZip;

            if (requestBuilder.AuthProvider != null)
            {
                if (FeatureToggle.Instance.ShouldEnableOneCloudMigration() && (requestBuilder.Endpoint.Contains("/api/applist/games") || requestBuilder.Endpoint.Contains("/api/content") || requestBuilder.Endpoint.Contains("/api/thirdParty/session/userInfo")))
                {
                    httpRequest.Headers.Add("Client-ID", requestBuilder.AuthProvider.GetAuthHeader());
                }
                else
                {
                    // The Client-ID branch is repeated here without a token check.
                    // BuildAuthorizationHeader covers the remaining endpoints and adds nothing
                    // when there is no token.
                    httpRequest.Headers.Add(BuildAuthorizationHeader(requestBuilder));
                }
            }
           
            if (requestBuilder.Headers != null)
            {
                // Remove default User-Agent if present as it throws an exception to set it like this
                requestBuilder.Headers.Remove(HttpRequestHeader.UserAgent);
                httpRequest.Headers.Add(requestBuilder.Headers);
            }
            return httpRequest;
        }
       
        #region DELETE functions

        ///<inheritdoc cref="DeleteData(HttpRequestBuilder, byte[])"/>
        public static HttpStatusCode DeleteData(HttpRequestBuilder requestBuilder, out HttpStatusCode responseCode)
        {
            // An empty body is turned into null further down, so this sends a DELETE with no
            // content.
            return DeleteData(requestBuilder, (new byte[0]), out responseCode);
        }

        /// <summary>
        /// Send a delete request to the endpoint
        /// NOTE: The HTTP Status Code is optional and ignored for this call.
        /// </summary>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <returns>Returns whether or not the delete access the given status codes</returns>
        public static HttpStatusCode DeleteData(HttpRequestBuilder requestBuilder)
        {
            return DeleteData(requestBuilder, (new byte[0]));
        }

        /// <summary>
        /// Send a delete request to the endpoint
        /// NOTE: The HTTP Status Code is optional and ignored for this call.
        /// </summary>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">A string to attach to the delete request</param>
        /// <returns>Returns whether or not the delete access the given status codes</returns>
        public static HttpStatusCode DeleteData(HttpRequestBuilder requestBuiler, String body)
        {
            return DeleteData(requestBuiler, System.Text.Encoding.UTF8.GetBytes(body));
        }

        /// <summary>
        /// Send a delete request to the endpoint
        /// NOTE: The HTTP Status Code is optional and ignored for this call.
        /// </summary>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">A byte array to attach to the delete request</param>
        /// <returns>Returns whether or not the delete access the given status codes</returns>
        public static HttpStatusCode DeleteData(HttpRequestBuilder requestBuiler, byte[] body)
        {
            requestBuiler.Method = "DELETE";
            // A zero-length body becomes null, so SendDataToServer sends no content. A null body
            // throws NullReferenceException here.
            if (body.Length == 0)
            {
                body = null;
            }
            HttpStatusCode unused;
            SendDataToServer<String>(requestBuiler, out unused, body);
            return unused;
        }

        /// <summary>
        /// Send a delete request to the endpoint
        /// NOTE: The HTTP Status Code is optional and ignored for this call.
        /// </summary>
        /// <param name="requestBuilder">Options for the HTTP(s) request being sent</param>
        /// <param name="body">A byte array to attach to the delete request</param>
        /// <param name="responseCode">The resulting HTTP status code returned by the server</param>
        /// <returns>Returns whether or not the delete access the given status codes</returns>
        public static HttpStatusCode DeleteData(HttpRequestBuilder requestBuiler, byte[] body, out HttpStatusCode statusCode)
        {
            requestBuiler.Method = "DELETE";
            if (body.Length == 0)
            {
                body = null;
            }
            SendDataToServer<String>(requestBuiler, out statusCode, body);
            return statusCode;
        }
        #endregion
    }

}
