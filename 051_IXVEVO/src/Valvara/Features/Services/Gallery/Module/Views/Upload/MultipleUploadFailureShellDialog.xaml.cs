using System.Windows;

using IXVEVO.Valvara.Core.Common.DPI;
using IXVEVO.Valvara.Features.Services.Gallery.Module.ViewModels.Upload;

namespace IXVEVO.Valvara.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for MultipleUploadFailureShellDialog.xaml
    /// </summary>
    public partial class MultipleUploadFailureShellDialog : ScaledDialog
    {
        /// <summary>
        /// This dialog creates its own view model. The hosted failure view takes that model through
        /// inheritance unless navigation replaces its DataContext.
        /// </summary>
        public MultipleUploadFailureShellDialog()
        {
            this.InitializeComponent();
            this.DataContext = new MultipleUploadFailureViewModel();
            this.TabShellContent.Content = new MultipleUploadFailureView();
        }
    }
}
