/*
 * Builds a scaled dialog whose data context is a new MultipleUploadFailureViewModel and whose tab
 * shell shows a new MultipleUploadFailureView. The view inherits that context until navigation
 * gives it one of its own.
 */
using System.Windows;

using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for MultipleUploadFailureShellDialog.xaml
    /// </summary>
    public partial class MultipleUploadFailureShellDialog : ScaledDialog
    {
        public MultipleUploadFailureShellDialog()
        {
            this.InitializeComponent();
            this.DataContext = new MultipleUploadFailureViewModel();
            this.TabShellContent.Content = new MultipleUploadFailureView();
        }
    }
}
