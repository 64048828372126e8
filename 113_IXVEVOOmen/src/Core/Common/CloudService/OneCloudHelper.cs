/*
 * Supplies an OAuth client-credentials access token that processes share through a named
 * memory-mapped region. A caller first reads and decrypts the cached token. It returns that token
 * if it is a readable JWT whose issuer matches the current stack's token host and whose expiry is
 * still ahead. Otherwise it takes a named system mutex, posts a request with Basic authorization
 * and stores the encrypted reply for the next caller. This class owns and disposes the HTTP client
 * and the memory accessor.
 */
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    ///<inheritdoc cref="IOneCloudHelper" />
    public class OneCloudHelper : IOneCloudHelper
    {
        private readonly IOCCCommonStore _store;
        private readonly IMemoryMappedFileAccessor _memoryMappedFileAccessor;
        private readonly ICryptUtilHelper _cryptUtilHelper;
        private readonly HttpClient _httpClient;
        private bool _disposed;

        private const int MAX_RETRIES = 2;
        private const string SHARED_MEMORY = "OneCloudSharedMemory";
        /// <summary>
        /// Region size in bytes; the encrypted token, as UTF-8, must fit, or the write throws and
        /// is logged in GetAccessTokenAsync.
        /// </summary>
        private const int SHARED_MEMORY_SIZE = 8192;
        private const string REQUEST_CONTENT_TYPE = "application/x-www-form-urlencoded";
        private const string AUTHORIZATION = "Authorization";
        private const string AUTH_TYPE_BASIC = "Basic";
        private const string GRANT_TYPE = "grant_type";
        private const string CLIENT_CREDENTIALS = "client_credentials";
        private const string JSON_KEY_ACCESS_TOKEN = "access_token";

        ///<inheritdoc />
        public bool Disposed => _disposed;

        /// <summary>
        /// Named mutex that serialises token refreshes across processes.
        /// </summary>
        private const string MUTEXID = "Global/1747c778-5a0b-4ffd-ace1-a79541d95370";

        ///<inheritdoc />
        public OneCloudHelper() : this(new MemoryMappedFileAccessor(SHARED_MEMORY, SHARED_MEMORY_SIZE, new MemoryMappedFileFactory()), new CryptUtilHelper(), new HttpClient(), new OCCCommonStore()) { }

        ///<inheritdoc />
        public OneCloudHelper(IMemoryMappedFileAccessor memoryMappedFileAccessor, ICryptUtilHelper cryptUtilHelper, HttpClient httpClient, IOCCCommonStore store)
        {
            _memoryMappedFileAccessor = memoryMappedFileAccessor;
            _cryptUtilHelper = cryptUtilHelper;
            _httpClient = httpClient;
            _store = store;
        }

        ///<inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ///<inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing, so the owned resources are released once.
            if (_disposed)
                return;

            if (disposing)
            {
                _httpClient?.Dispose();
                _memoryMappedFileAccessor?.Dispose();
            }

            _disposed = true;
        }

        ///<inheritdoc />
        public async Task<string> GetAccessTokenAsync()
        {
            // Exceptions from reading or decrypting the cache are not caught here; an empty or
            // invalid cached value leads to a refresh.
            var token = ReadAccessToken();
            if (!string.IsNullOrEmpty(token) && IsTokenValid(token))
            {
                return token;
            }
            // The refresh runs on a pool thread because it blocks on the mutex and on the HTTP
            // task.
            await Task.Run(() =>
            {
                // The mutex is opened unowned; ownership is taken only by the wait in GetLock.
                using (var mutex = new Mutex(false, MUTEXID, out _))
                {
                    if (GetLock(mutex))
                    {
                        try
                        {
                            var getAccessTokenTask = RequestAccessTokenAsync();
                            getAccessTokenTask.Wait();
                            // On a non-OK reply this is an empty string, and that empty value is
                            // still encrypted and stored.
                            token = getAccessTokenTask.Result;

                            WriteToken(token);
                        }
                        catch (Exception ex)
                        {
                            // On failure the returned token stays whatever was read from the
                            // cache, which may be empty or expired.
                            this.LogError($"Exception: {ex}");
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                }
            });
            return token;
        }

        private bool GetLock(Mutex mutex)
        {
            // WaitOne without a timeout blocks until the mutex is free. An
            // AbandonedMutexException, thrown when a previous owner exited without releasing the
            // mutex, is swallowed and the wait is tried once more, so two abandoned waits give
            // false.
            for (var i = 0; i < 2; i++)
            {
                try
                {
                    if (mutex.WaitOne())
                        return true;
                }
                catch (AbandonedMutexException)
                {
                }
            }
            return false;
        }

        private string ReadAccessToken()
        {
            var buffer = _memoryMappedFileAccessor.ReadText();
            // The cache holds encrypted text; an unwritten region reads as an empty string once
            // the trailing zero bytes are trimmed.
            return _cryptUtilHelper.DecryptString(buffer);
        }

        private void WriteToken(string token)
        {
            var encryptedToken = _cryptUtilHelper.EncryptString(token);
            _memoryMappedFileAccessor.WriteText(encryptedToken);
        }

        private async Task<string> RequestAccessTokenAsync()
        {
            this.LogTrace($"Requesting new token");
            ServerStack stack = _store.CurrentStack;
            var content = new StringContent($"{HttpUtility.UrlEncode(GRANT_TYPE)}={HttpUtility.UrlEncode(CLIENT_CREDENTIALS)}", Encoding.UTF8, REQUEST_CONTENT_TYPE);
            // Default headers on the shared client are cleared and set again for each request, so
            // the Authorization value always matches the stack read above.
            _httpClient.DefaultRequestHeaders.Clear();
            _httpClient.DefaultRequestHeaders.Add(AUTHORIZATION, GetAuthorizationValue(stack));
            var response = await _httpClient.PostAsync(OneCloudApiConfig.GetBaseUrl(stack), content);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                this.LogError($"Failure.  Code: {response.StatusCode}");
                return string.Empty;
            }
            var result = await response.Content.ReadAsStringAsync();
            // A non-JSON body makes Parse throw, and GetAccessTokenAsync catches it; a JSON object
            // without access_token gives an empty string.
            JObject jObject = JObject.Parse(result);
            return jObject.TryGetValue(JSON_KEY_ACCESS_TOKEN, out var value) ? value.ToObject<string>() : string.Empty;
        }

        private bool IsTokenValid(string jwt)
        {
            IdentifyIssuerAndExpiry(jwt, out string issuer, out string expiry);
            if (string.IsNullOrEmpty(issuer) || string.IsNullOrEmpty(expiry))
            {
                return false;
            }
            Uri rootUri = new Uri(OneCloudApiConfig.GetBaseUrl(_store.CurrentStack));
            // GetLeftPart(Authority) keeps the scheme and host, so the issuer must start with the
            // current stack's token origin, compared case-insensitively.
            if (!issuer.StartsWith(rootUri.GetLeftPart(UriPartial.Authority), StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // exp is in Unix seconds: with exp 1700 the token is valid when now is 1699 and
            // invalid when now is 1700; a non-numeric exp fails.
            return long.TryParse(expiry, out var expirySeconds) && expirySeconds > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        private void IdentifyIssuerAndExpiry(string jwt, out string issuer, out string expiry)
        {
            var handler = new JwtSecurityTokenHandler();
            if (handler.CanReadToken(jwt))
            {
                JwtSecurityToken jwtSecurityToken = handler.ReadJwtToken(jwt);
                issuer = jwtSecurityToken.Claims.FirstOrDefault(c => c.Type == "iss")?.Value;
                expiry = jwtSecurityToken.Claims.FirstOrDefault(c => c.Type == "exp")?.Value;
            }
            else
            {
                issuer = expiry = null;
            }
        }
        private string GetAuthorizationValue(ServerStack serverStack)
        {
            var paramLookupA = OneCloudApiConfig.GetParamLookupA(serverStack);
            var paramLookupC = OneCloudApiConfig.GetParamLookupC(serverStack);
            var paramLookupE = OneCloudApiConfig.GetParamLookupE(serverStack);
            var paramLookupH = OneCloudApiConfig.GetParamLookupH(serverStack);

            // Each credential part is built from two lookup values for the stack, A with C and E
            // with H.
            var user = CryptUtil.GetSecret(new List<string> { paramLookupA, paramLookupC });
            var password = CryptUtil.GetSecret(new List<string> { paramLookupE, paramLookupH });

            var cid = CryptUtil.ConvertToUnsecureString(user);
            var secret = CryptUtil.ConvertToUnsecureString(password);
            string app = $"{cid}:{secret}";
            // Basic credentials are the Base64 of cid:secret, encoded with the system default code
            // page; for example, id a and secret b give the Base64 of a:b.
            return $"{AUTH_TYPE_BASIC} {Convert.ToBase64String(Encoding.Default.GetBytes(app))}";
        }
    }
}
