namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// The custom gallery scroll viewer
    /// </summary>
    public class GalleryScrollViewer : ScrollViewer
    {
        /// <inheritdoc />
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // Wheel input goes straight to the base, so scrolling behaves like a plain
            // ScrollViewer.
            base.OnPreviewMouseWheel(e);
        }
    }
}
