using System.Net;

namespace IXVEVO.Omen.SharedSettings.Services
{
    /// <summary>
    /// Builder class used to construct http request
    /// </summary>
    internal class  HttpRequestBuilder
    {
        public string Endpoint { get; set; }
        public string AcceptType { get; set; } = "application/json";
        public WebHeaderCollection Headers { get; set; }
        public string ContentType { get; set; } 

        public string Method { get; set; }

        /// <summary>
        /// HttpRequestHelper multiplies this by 1000, so 30 becomes 30000 ms; keep it at or below
        /// 2147483 so the product fits an int.
        /// </summary>
        public int Timeout { get; set; } = 30; // in Seconds
    }
}
