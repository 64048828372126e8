/*
 * Dialog shell for the V2 upload-failure screen. It sets a new UploadFailureViewModelV2 as the
 * DataContext and puts an UploadFailureViewV2 into TabShellContent, so the view inherits that view
 * model.
 */
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for UploadFailureShellDialogV2.xaml
    /// </summary>
    public partial class UploadFailureShellDialogV2 : ScaledDialog
    {
        /// <summary>
        /// UploadFailureShellDialogV2 constructor
        /// </summary>
        public UploadFailureShellDialogV2()
        {
            this.InitializeComponent();
            DataContext = new UploadFailureViewModelV2();
            TabShellContent.Content = new UploadFailureViewV2();
        }

    }
}
