namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Widget
{
    using System.Windows.Controls;

    /// <inheritdoc />
    /// <summary>
    /// Interaction logic for GalleryWidgetMainCollectionControl.xaml
    /// </summary>
    public partial class GalleryWidgetMainCollectionControl : UserControl
    {
        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="GalleryWidgetMainCollectionControl"/> class.
        /// </summary>
        public GalleryWidgetMainCollectionControl()
        {
            // No DataContext is set here; it is inherited from the hosting element or set in
            // markup.
            this.InitializeComponent();
        }
    }
}
