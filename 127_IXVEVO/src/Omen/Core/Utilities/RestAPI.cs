/*
 * Wraps one HttpClient set up for JSON against a fixed base address and sends GET requests whose
 * response bodies are deserialized with Json.NET into the caller's type. The constructor builds
 * the shared client, and Dispose releases it. GetAsync does not throw to its caller: an offline
 * check, a non-success status code or an exception all end in default(T), and the last two are
 * logged. CreateQuery turns an object's public properties into a URL query collection.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;

using HttpMethod = System.Net.Http.HttpMethod;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Provides methods for communicating with a RESTful web service.
    /// </summary>
    public class RestAPI
    {
        #region Local Variables
        /// <summary>
        /// Kept alongside the client's BaseAddress because GetAsync builds absolute request URIs by
        /// plain string concatenation with it.
        /// </summary>
        private string _baseAddress;
        private HttpClient _httpClient { get; set; }
        private const int READ_BUFFER_SIZE = 4096;
        #endregion Local Variables

        #region Constructor
        /// <summary>
        /// Initialize a new instance of <see cref="RestAPI"/> class.
        /// </summary>
        public RestAPI(string baseAddress)
        {
            _baseAddress = baseAddress;
            // Any exception during setup, such as a malformed base address at new Uri, is caught
            // and ignored, so the instance is still created. _httpClient then stays null or partly
            // configured, which is why Dispose uses a null check.
            try
            {
                HttpClientHandler handler = new HttpClientHandler
                {
                    AllowAutoRedirect = true,
                    ClientCertificateOptions = ClientCertificateOption.Automatic
                };

                _httpClient = new HttpClient(handler);
                _httpClient.BaseAddress = new Uri(_baseAddress);

                _httpClient.DefaultRequestHeaders.Accept.Clear();
                _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                _httpClient.DefaultRequestHeaders.Add("Connection", "Keep-Alive");

                // Remove "Content-Type" as it is a "Content header" because if it isn't removed, the code below would fail.
                var field = typeof(HttpRequestHeaders).GetField("invalidHeaders", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                          ?? typeof(HttpRequestHeaders).GetField("s_invalidHeaders", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

                if (field != null)
                {
                    // The set is a private static field, so removing Content-Type changes header
                    // validation for every HttpRequestHeaders in the process, not only for this
                    // client. If neither field name is found, nothing is removed.
                    var invalidHeaders = (System.Collections.Generic.HashSet<string>)field.GetValue(null);
                    invalidHeaders.Remove("Content-Type");
                }

                // Marks every request from this client as JSON. TryAddWithoutValidation returns
                // false instead of throwing if the header is still rejected.
                _httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/json");
            }
            catch { }
        }
        #endregion Constructor

        #region Methods
        public void Dispose()
        {
            _httpClient?.Dispose();
        }

        public async Task<T> GetAsync<T>(string url, string parameters = null)
        {
            UriBuilder builder = new UriBuilder(_baseAddress + url);

            HttpRequestMessage request = new HttpRequestMessage
            {
                RequestUri = new Uri(builder.ToString()),
                Method = HttpMethod.Get
            };

            T responseObject = default(T);
            // When Networking reports no connection, no request is sent and default(T) is returned
            // without logging, so callers cannot tell this apart from a failed call.
            if (!Networking.IsInternetAvailable)
            {
                return responseObject;
            }

            try
            {
                // send the request
                HttpResponseMessage response = await _httpClient.SendAsync(request);

                // Process the message
                if (response.IsSuccessStatusCode)
                {
                    responseObject = JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    CoreUtilitiesLogger.LogError($"GetAsync request failed, response status code is: {response.StatusCode}-{response.StatusCode.ToString()}, request url: {request.RequestUri}");
                }
            }
            catch (Exception e)
            {
                // Covers both transport errors and Json.NET failures on a malformed body. Either
                // way, responseObject is left at default(T).
                CoreUtilitiesLogger.LogError($"Exception occurred when sending request {request.RequestUri}, exception mesage: {e.Message}, inner exception: {e.InnerException}");
            }
            
            return responseObject;
        }

        private NameValueCollection CreateQuery(object parameters)
        {
            // Create a query parameters
            NameValueCollection query = HttpUtility.ParseQueryString(string.Empty);

            try
            {
                if (parameters != null)
                {
                    // Each item is a PropertyInfo of the parameters' runtime type. Properties
                    // whose value is null are skipped, so they never appear in the query.
                    foreach (dynamic item in parameters.GetType().GetProperties())
                    {
                        dynamic value = item.GetValue(parameters, null);
                        if (value != null)
                        {
                            // If the type is List<string> or List<int>
                            if (value is System.Collections.Generic.IEnumerable<int> || value is System.Collections.Generic.IEnumerable<string>)
                            {
                                // List<int> { 1, 2, 3 } becomes "1,2,3". A string is
                                // IEnumerable<char>, not IEnumerable<string>, so it falls to the
                                // else branch and is stored JSON-encoded with its quote marks.
                                query[item.Name] = string.Join(",", value);
                            }
                            else
                            {
                                query[item.Name] = JsonConvert.SerializeObject(value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any reflection or serialization error stops the loop, but the properties added
                // before it are still returned.
                string errorMessage = ex.Message;
            }

            return query;
        }
        #endregion Methods
    }
}
