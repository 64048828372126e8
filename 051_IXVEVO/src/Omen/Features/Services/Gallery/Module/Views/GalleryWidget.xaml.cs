namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    using System.Windows.Controls;

    /// <inheritdoc />
    /// <summary>
    /// Interaction logic for GalleryWidget.xaml
    /// </summary>
    public partial class GalleryWidget : UserControl
    {
        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="GalleryWidget"/> class.
        /// </summary>
        public GalleryWidget()
        {
            // No DataContext is set here, so the widget takes it from its host or from markup.
            this.InitializeComponent();
        }
    }
}
