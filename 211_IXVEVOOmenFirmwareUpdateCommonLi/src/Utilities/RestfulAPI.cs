/*
 * Wraps one HttpClient to send GET requests to a web service whose base address is given at
 * construction. The two public calls pass a path and optional anonymous-object parameters to
 * GetAsync. GetAsync turns the parameters into a URL-encoded query through CreateQuery, sends the
 * request and deserializes a successful JSON body into the requested type. Failures are logged
 * rather than thrown, so callers get default(T) when offline, on an error status or on an
 * exception; for these collection results that is null. Dispose releases the client.
 */
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities
{
    public class RestfulAPI : IDisposable
    {
        private const int READ_BUFFER_SIZE = 4096;
        /// <summary>
        /// Kept separately because GetAsync builds absolute URIs by joining this string with the
        /// path, not through HttpClient.BaseAddress.
        /// </summary>
        private string _baseAddress;

        private HttpClient _httpClient { get; set; }

        /// <summary>
        /// Any exception during setup, such as a malformed base address rejected by the Uri
        /// constructor, is only logged. The client may then be null or partly configured, and later
        /// requests fail inside GetAsync's catch and return default.
        /// </summary>
        public RestfulAPI(string baseAddress)
        {
            this._baseAddress = baseAddress;

            try
            {
                HttpClientHandler myHandler = new HttpClientHandler();
                myHandler.AllowAutoRedirect = true;
                myHandler.ClientCertificateOptions = ClientCertificateOption.Automatic;

                _httpClient = new HttpClient(myHandler);
                _httpClient.BaseAddress = new Uri(this._baseAddress);
                _httpClient.DefaultRequestHeaders.Accept.Clear();
                _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                _httpClient.DefaultRequestHeaders.Add("Connection", "Keep-Alive");

                // A workaround to set Content-Type header to "application/json"
                // https://stackoverflow.com/questions/16465662/what-is-the-proper-way-to-set-the-content-type-header-when-using-the-built-in-h
                // https://github.com/dotnet/runtime/blob/445f479a85843a7b0416fab3caf58d3077f29017/src/libraries/System.Net.Http/src/System/Net/Http/Headers/HttpRequestHeaders.cs#L53
                var invalidHeadersField = typeof(HttpRequestHeaders).GetField("invalidHeaders", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static) ??
                                          typeof(HttpRequestHeaders).GetField("s_invalidHeaders", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                // Two private field names are tried; if neither exists, nothing is removed and the
                // header below may not be accepted. Removing Content-Type from this static set
                // changes it for every HttpRequestHeaders in the process, not just this client.
                if (invalidHeadersField != null)
                {
                    ((HashSet<string>)invalidHeadersField.GetValue(null)).Remove("Content-Type");
                }
                _httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/json");
            }
            catch
            {
                CommonHelper.TraceLogError("Exception occurred when creating HttpClientHandler");
            }
        }


        /// <summary>
        /// Sends the whole list as one query parameter named firmwares, JSON-serialized by
        /// CreateQuery, e.g. firmwares=[{"VID":..,"FID":..,"firmware_version":..}] before URL
        /// encoding.
        /// </summary>
        public async Task<IEnumerable<FirmwareRespPayload>> GetCheckVersion(List<FirmwareReqPayload> firmwares)
        {
            return await GetAsync<IEnumerable<FirmwareRespPayload>>("/v3/check_version", new { firmwares });
        }
        /// <summary>
        /// Takes no parameters, so the query string stays empty; any failure returns null rather
        /// than an empty sequence.
        /// </summary>
        public async Task<IEnumerable<DeviceManifest>> GetListDevice()
        {
            return await GetAsync<IEnumerable<DeviceManifest>>("/v3/list_device");
        }

        public void Dispose()
        {
            _httpClient?.Dispose();
        }

        /// <summary>
        /// The parameters are read by reflection over their public properties, so an anonymous
        /// object works. Because they are dynamic, the call to CreateQuery and its ToString are
        /// bound at run time.
        /// </summary>
        private async Task<T> GetAsync<T>(string url, dynamic parameters = null)
        {
            T result = default(T);
            try
            {
                // The final path comes from joining the two strings, not from resolving against
                // the client's BaseAddress.
                var builder = new UriBuilder(_baseAddress + url);
                builder.Query = CreateQuery(parameters).ToString();
                var getUri = builder.ToString();
                HttpRequestMessage request = new HttpRequestMessage()
                {
                    RequestUri = new Uri(getUri),
                    Method = HttpMethod.Get,
                };

                // The connectivity check comes after the request is built, so an offline machine
                // returns default(T) without sending or logging anything.
                if (Networking.IsInternetAvailable == false)
                    return result;

                var msg = await _httpClient.SendAsync(request);
                // Only success status codes are parsed; a body that does not match T throws from
                // DeserializeObject and ends in the catch below.
                if (msg.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<T>(await msg.Content.ReadAsStringAsync());
                }
                else
                {
                    CommonHelper.TraceLogError(string.Format("GetAsync request failed, response status code is: {0}-{1}, request url: {2}", msg.StatusCode, msg.StatusCode.ToString(), request.RequestUri));
                }
            }
            catch (Exception e)
            {
                CommonHelper.TraceLogError(string.Format("Exception occurred when sending request {0}, exception mesage: {1}, inner exception: {2}", url, e.Message, e.InnerException));
            }
            return result;
        }
        /// <summary>
        /// Builds an HttpValueCollection, whose ToString URL-encodes names and values. A sequence
        /// of integers or strings becomes a comma list, e.g. new { ids = new[]{1,2} } gives
        /// ids=1%2c2. Every other non-null value becomes JSON text, and null properties are left
        /// out.
        /// </summary>
        private NameValueCollection CreateQuery(dynamic parameters)
        {
            var q = HttpUtility.ParseQueryString(string.Empty);
            if (parameters != null)
                foreach (var property in parameters.GetType().GetProperties())
                {
                    var value = property.GetValue(parameters);
                    if (value != null)
                        if (value is IEnumerable<int> || value is IEnumerable<string>)
                            q[(string)property.Name] = string.Join(",", value);
                        else
                            q[(string)property.Name] = JsonConvert.SerializeObject(value);
                }

            return q;
        }

    }
}
