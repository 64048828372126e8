namespace IXVEVO.Omen.Core.UI.Browser.Interfaces
{
    /// <summary>
    /// The CefSharp request handler behind an IRequestHandler; the control hands it to the browser.
    /// </summary>
    public interface IRequestHandlerImpl : CefSharp.IRequestHandler
    {
    }
}
