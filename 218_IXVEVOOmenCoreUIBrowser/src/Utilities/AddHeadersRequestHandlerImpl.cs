using CefSharp;
using CefSharp.Handler;
using IXVEVO.Omen.Core.UI.Browser.Interfaces;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.UI.Browser.Utilities
{
    public class AddHeadersRequestHandlerImpl : RequestHandler, IRequestHandlerImpl, CefSharp.IRequestHandler
    {
        private Func<string, bool> _onBeforeNavigationHandler;

        private IList<KeyValuePair<string, string>> _additionalHeaders;

        internal AddHeadersRequestHandlerImpl(Func<string, bool> navigationHandler, IList<KeyValuePair<string, string>> headers)
        {
            _onBeforeNavigationHandler = navigationHandler;
            _additionalHeaders = headers;
        }

        /// <summary>
        /// Returning true cancels the navigation; without a navigation filter every URL is allowed.
        /// </summary>
        protected override bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            return _onBeforeNavigationHandler != null && _onBeforeNavigationHandler(request.Url);
        }

        /// <summary>
        /// Every request gets a handler that adds the configured headers before it is sent.
        /// </summary>
        protected override CefSharp.IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return new AddHeadersResourceRequestHandler(_additionalHeaders);
        }
    }
}
