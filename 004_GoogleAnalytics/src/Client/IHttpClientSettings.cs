/*
 * Holds the user agent, secret and measurement id for HTTP clients.
 */
namespace GoogleAnalytics.Client
{
	public interface IHttpClientSettings
	{
		string UserAgent { get; set; }
		string AppSecret { get; set; }
		string MeasurementId { get; set; }
	}
}
