/*
 * Routes CefSharp's before-browse check to a caller-supplied function of the target URL.
 */
using CefSharp;
using CefSharp.Handler;
using IXVEVO.Omen.Core.UI.Browser.Interfaces;
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Utilities
{
    public class BeforeNavigationRequestHandlerImpl : RequestHandler, IRequestHandlerImpl, CefSharp.IRequestHandler
    {
        private Func<string, bool> _onBeforeNavigationHandler;

        internal BeforeNavigationRequestHandlerImpl(Func<string, bool> navigationHandler)
        {
            // A null callback fails here, at construction, rather than on the first navigation.
            _onBeforeNavigationHandler = navigationHandler ?? throw new ArgumentNullException("navigationHandler must not be null");
        }

        protected override bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            // The callback's result goes to CefSharp unchanged: true cancels the navigation and
            // false lets it proceed.
            return _onBeforeNavigationHandler(request.Url);
        }
    }
}
