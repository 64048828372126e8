/*
 * Bundles a navigation callback and a list of extra request headers into an
 * AddHeadersRequestHandlerImpl, exposed through Pimpl for code that takes this library's
 * IRequestHandler.
 */
using IXVEVO.Omen.Core.UI.Browser.Interfaces;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.UI.Browser.Utilities
{
    public class AddHeadersRequestHandler : IRequestHandler
    {
        public IRequestHandlerImpl Pimpl { get; set; }

        public AddHeadersRequestHandler(Func<string, bool> navigationRequestHandler, IList<KeyValuePair<string, string>> headers)
        {
            Pimpl = new AddHeadersRequestHandlerImpl(navigationRequestHandler, headers);
        }
    }
}
