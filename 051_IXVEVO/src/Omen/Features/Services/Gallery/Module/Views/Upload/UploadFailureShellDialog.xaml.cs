/*
 * Dialog shell for upload failures. Its constructor sets a new UploadFailureViewModel as the
 * DataContext and puts an UploadFailureView into TabShellContent, so the view inherits that view
 * model.
 */
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for UploadFailureShellDialog.xaml
    /// </summary>
    public partial class UploadFailureShellDialog : ScaledDialog
    {
        /// <summary>
        /// UploadFailureShellDialog constructor
        /// </summary>
        public UploadFailureShellDialog()
        {
            this.InitializeComponent();
            DataContext = new UploadFailureViewModel();
            TabShellContent.Content = new UploadFailureView();
        }
    }
}
