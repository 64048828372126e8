/*
 * Builds a scaled dialog shell whose data context is a new DeleteShellViewModel and whose tab
 * content is a new DeleteDialog view.
 */
using System.Windows;

using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    public partial class DeleteShellDialog : ScaledDialog
    {
        public DeleteShellDialog()
        {
            this.InitializeComponent();
            this.DataContext = new DeleteShellViewModel();
            this.TabShellContent.Content = new DeleteDialog();
        }
    }
}
