using CefSharp;

namespace IXVEVO.Omen.Core.UI.Browser.Interfaces
{
    /// <summary>
    /// Lets callers supply a lifespan handler without referencing CefSharp. The control passes only
    /// Pimpl to the browser.
    /// </summary>
    public interface ILifeSpanHandler
    {
        /// <summary>
        /// The CefSharp LifeSpanHandler (actual implementation for ILifeSpanHandlerImpl)
        /// </summary>
        ILifeSpanHandlerImpl Pimpl { get; set; }
    }
}
