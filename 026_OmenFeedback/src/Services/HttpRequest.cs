using System.Collections.Generic;
using System.Threading.Tasks;

namespace OmenFeedback.Services
{
    /// <summary>
    /// Stand-in for the outside feedback upload service: the request is handed over here and not
    /// sent, so the answer is always "not delivered".
    /// </summary>
    public class HttpRequest
    {
        public Task<bool> PostFeedbackAsync(string stack, string userAgent, string messageJson, ICollection<string> files)
        {
            return Task.FromResult(false);
        }
    }
}
