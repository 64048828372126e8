/*
 * Abstracts posting an analytics request to a path; the client must be disposed.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace GoogleAnalytics.Client
{
	public interface IBasicHttpClient : IDisposable
	{
		Task<HttpResponseMessage> PostAsync(String path, IGA4Request data);
	}
}
