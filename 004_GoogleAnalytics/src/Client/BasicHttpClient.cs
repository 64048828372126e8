using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace GoogleAnalytics.Client
{
    /// <summary>
    /// Manage Http Connection with GA4 endpoint
    /// </summary>
    public class BasicHttpClient : IBasicHttpClient, IDisposable
    {
        private readonly HttpClient _client = null;
        private readonly IHttpClientSettings _httpClientSettings = null;
        private bool disposedValue;

        public BasicHttpClient(IHttpClientSettings httpClientSettings)
        {
            _httpClientSettings = httpClientSettings;
            _client = new HttpClient();

            // Left unset when empty. ParseAdd throws on a malformed value.
            if (!string.IsNullOrEmpty(_httpClientSettings.UserAgent))
            {
                _client.DefaultRequestHeaders.UserAgent.ParseAdd(_httpClientSettings.UserAgent);
            }
        }

        /// <summary>
        /// Perform Post Request against ga4 with Json body
        /// </summary>
        /// <param name="path">path or endpoint</param>
        /// <param name="data">GA4 Request</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> PostAsync(string path, IGA4Request data)
        {
            // The id and secret go in the query string as given; the body is the request's JSON in
            // UTF-8.
            var endPoint = path + "?measurement_id=" + _httpClientSettings.MeasurementId + "&api_secret=" + _httpClientSettings.AppSecret;
            var content = new StringContent(data.JsonSerialize(), System.Text.Encoding.UTF8, "application/json");

            return await _client.PostAsync(endPoint, content).ConfigureAwait(false);
        }

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            // Only sets the flag; repeated calls do nothing.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
