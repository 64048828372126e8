/*
 * Adds a fixed list of headers to each resource request CefSharp is about to send, then always
 * lets the request continue.
 */
using CefSharp;
using IXVEVO.Omen.Core.UI.Browser.Interfaces;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace IXVEVO.Omen.Core.UI.Browser.Utilities
{
    public class AddHeadersResourceRequestHandler : CefSharp.Handler.ResourceRequestHandler, IXVEVO.Omen.Core.UI.Browser.Interfaces.IResourceRequestHandler, CefSharp.IResourceRequestHandler
    {
        private IList<KeyValuePair<string, string>> _additionalHeaders;

        public AddHeadersResourceRequestHandler(IList<KeyValuePair<string, string>> headers)
        {
            _additionalHeaders = headers;
        }

        protected override CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.IFrame frame, IRequest request, IRequestCallback callback)
        {
            // A null list leaves the request untouched; an empty list hands the headers back
            // unchanged.
            if (_additionalHeaders != null)
            {
                NameValueCollection headers = request.Headers;
                foreach (KeyValuePair<string, string> item in _additionalHeaders)
                {
                    // Indexer assignment replaces any header with the same name, so for duplicate
                    // keys in the list the last entry's value is kept.
                    headers[item.Key] = item.Value;
                }
                request.Headers = headers;
            }
            return CefReturnValue.Continue;
        }
    }
}
