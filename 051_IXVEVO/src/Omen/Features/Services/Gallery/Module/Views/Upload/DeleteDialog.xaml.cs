namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DeleteDialog.xaml
    /// </summary>
    public partial class DeleteDialog : UserControl
    {
        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteDialog" /> class.
        /// </summary>
        public DeleteDialog()
        {
            // Unlike the cancel dialog, no view model is created here; DataContext comes from the
            // host.
            this.InitializeComponent();
        }
    }
}
