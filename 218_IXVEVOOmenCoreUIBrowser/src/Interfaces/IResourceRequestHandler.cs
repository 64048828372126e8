namespace IXVEVO.Omen.Core.UI.Browser.Interfaces
{
    /// <summary>
    /// A CefSharp resource request handler supplied by this library.
    /// </summary>
    public interface IResourceRequestHandler : CefSharp.IResourceRequestHandler
    {
    }
}
