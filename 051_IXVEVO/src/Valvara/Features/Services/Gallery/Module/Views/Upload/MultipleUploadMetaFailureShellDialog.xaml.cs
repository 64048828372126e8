/*
 * Builds a scaled dialog shell for metadata upload failures, with a new
 * MultipleUploadMetaFailureDialogViewModel as its data context and a new
 * MultipleUploadMetaFailureView in its tab shell.
 */
using System.Windows;

using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for MultipleUploadMetaFailureDialog.xaml
    /// </summary>
    public partial class MultipleUploadMetaFailureDialog : ScaledDialog
    {
        public MultipleUploadMetaFailureDialog()
        {
            this.InitializeComponent();
            this.DataContext = new MultipleUploadMetaFailureDialogViewModel();
            this.TabShellContent.Content = new MultipleUploadMetaFailureView();
        }
    }
}
