/*
 * Exposes a new HPBrowserLifeSpanHandlerImpl through Pimpl so code taking this library's
 * ILifeSpanHandler can reach it.
 */
using IXVEVO.Omen.Core.UI.Browser.Interfaces;

namespace IXVEVO.Omen.Core.UI.Browser.Utilities
{
    public class HPBrowserLifeSpanHandler : ILifeSpanHandler
    {
        public ILifeSpanHandlerImpl Pimpl { get; set; }

        public HPBrowserLifeSpanHandler()
        {
            Pimpl = new HPBrowserLifeSpanHandlerImpl();
        }
    }
}
