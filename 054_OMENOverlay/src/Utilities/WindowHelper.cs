namespace OMENOverlay.Utilities
{
    /// <summary>
    /// The launcher's window calls: those of the overlay library (GWL_EX_STYLE, Get/SetWindowLong,
    /// HideWindow, ShowInactiveTopmost, ShowInactiveTopmostNoresize).
    /// </summary>
    public class WindowHelper : OMENOverlayLib.Utilities.WindowHelper
    {
    }
}
