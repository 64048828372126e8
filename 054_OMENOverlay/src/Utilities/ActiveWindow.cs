namespace OMENOverlay.Utilities
{
    /// <summary>
    /// The launcher's foreground-window watcher: the one of the overlay library.
    /// </summary>
    public class ActiveWindow : OMENOverlayLib.Utilities.ActiveWindow
    {
    }
}
