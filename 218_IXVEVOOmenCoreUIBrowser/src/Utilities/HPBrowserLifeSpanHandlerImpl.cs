using IXVEVO.Omen.Core.UI.Browser.Interfaces;

namespace IXVEVO.Omen.Core.UI.Browser.Utilities
{
    /// <summary>
    /// The lifespan handler handed to the browser; it keeps CefSharp's default popup and close handling.
    /// </summary>
    public class HPBrowserLifeSpanHandlerImpl : ILifeSpanHandlerImpl, CefSharp.ILifeSpanHandler
    {
        internal HPBrowserLifeSpanHandlerImpl()
        {
        }
    }
}
