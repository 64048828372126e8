using CefSharp;

namespace IXVEVO.Omen.Core.UI.Browser.Interfaces
{
    /// <summary>
    /// The control forwards only Pimpl to the browser, and null Pimpl clears it.
    /// </summary>
    public interface IRequestHandler
    {
        /// <summary>
        /// The raw implemented object
        /// </summary>
        IRequestHandlerImpl Pimpl { get; set; }
    }
}
