/*
 * Wraps a URL-based navigation callback in a BeforeNavigationRequestHandlerImpl and exposes it
 * through Pimpl as this library's IRequestHandler.
 */
using IXVEVO.Omen.Core.UI.Browser.Interfaces;
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Utilities
{
    public class BeforeNavigationRequestHandler : IRequestHandler
    {
        public IRequestHandlerImpl Pimpl { get; set; }

        public BeforeNavigationRequestHandler(Func<string, bool> navigationHandler)
        {
            Pimpl = new BeforeNavigationRequestHandlerImpl(navigationHandler);
        }
    }
}
