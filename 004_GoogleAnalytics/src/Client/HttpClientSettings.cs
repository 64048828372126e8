/*
 * Holds the user agent, secret and measurement id that BasicHttpClient puts into its header and
 * query string.
 */
namespace GoogleAnalytics.Client
{
    /// <summary>
    /// Settings for BasicHttpClient
    /// </summary>
    public class HttpClientSettings : IHttpClientSettings
    {
        public string UserAgent { get; set; }
        public string AppSecret { get; set; }

        public string MeasurementId { get; set; }
    }
}
