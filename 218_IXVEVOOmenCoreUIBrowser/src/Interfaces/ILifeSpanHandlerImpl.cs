namespace IXVEVO.Omen.Core.UI.Browser.Interfaces
{
    /// <summary>
    /// The CefSharp lifespan handler behind an ILifeSpanHandler; the control hands it to the browser.
    /// </summary>
    public interface ILifeSpanHandlerImpl : CefSharp.ILifeSpanHandler
    {
    }
}
