/*
 * Sends blocking HTTP GET requests described by an HttpRequestBuilder, using the Windows.Web.Http
 * client. Each call builds a new client, adds the Accept header and every builder header, and
 * cancels after Timeout seconds. One overload reports only whether the status was 200 OK. The
 * generic one deserializes the body as JSON into T. Both catch every exception and return false or
 * default(T) instead.
 */
using Windows.Web.Http;
using System.Threading;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.SharedSettings.Services
{
    /// <summary>
    /// HTTP request wrapper utility
    /// </summary>
    internal class HttpRequestHelper
    {
        protected HttpRequestHelper() { }

        /// <summary>
        /// Send a Http GET request and return a boolean indicating the status of the request
        /// </summary>
        /// <param name="requestBuilder"></param>
        /// <returns>http status code</returns>
        public static bool GetAsync(HttpRequestBuilder requestBuilder)
        {
            HttpStatusCode statusCode = HttpStatusCode.BadRequest;
            try
            {
                // Timeout is in seconds; the builder default of 30 gives a 30000 ms cancellation.
                var cts = new CancellationTokenSource(requestBuilder.Timeout * 1000);
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Add("Accept", requestBuilder.AcceptType);
                // Headers must be non-null; a null collection throws here, and the catch turns
                // that into a failed result.
                for (int index = 0; index < requestBuilder.Headers.Count; index++)
                {
                    client.DefaultRequestHeaders.Add(requestBuilder.Headers.GetKey(index), requestBuilder.Headers[index]);
                }
                // AsTask(cts.Token) ties the request to the timeout, and GetResult blocks the
                // calling thread; a cancellation surfaces as an exception caught below.
                HttpResponseMessage response = client.GetAsync(new Uri(requestBuilder.Endpoint)).AsTask(cts.Token).GetAwaiter().GetResult();
                statusCode = response.StatusCode;
            }
            catch 
            {
                statusCode = HttpStatusCode.BadRequest;
            }
            return statusCode == HttpStatusCode.Ok;
        }

        /// <summary>
        /// Send a Http GET request and serialize the response to JSON type specified
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestBuilder"></param>
        /// <returns></returns>
        public static T GetAsync<T>(HttpRequestBuilder requestBuilder)
        {
            T response = default;
            try
            {
                var cts = new CancellationTokenSource(requestBuilder.Timeout * 1000);
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Add("Accept", requestBuilder.AcceptType);
                for (int index = 0; index < requestBuilder.Headers.Count; index++)
                {
                    client.DefaultRequestHeaders.Add(requestBuilder.Headers.GetKey(index), requestBuilder.Headers[index]);
                }
                HttpResponseMessage httpResponse = client.GetAsync(new Uri(requestBuilder.Endpoint)).AsTask(cts.Token).GetAwaiter().GetResult();
                // A non-200 response leaves response at default(T), which is null for reference
                // types, the same result as a failure.
                if (httpResponse.StatusCode == HttpStatusCode.Ok)
                    response = JsonConvert.DeserializeObject<T>(httpResponse.Content.ReadAsStringAsync().AsTask().GetAwaiter().GetResult());
            }
            catch
            {
                response = default;
            }
            return response;
        }
    }
}
