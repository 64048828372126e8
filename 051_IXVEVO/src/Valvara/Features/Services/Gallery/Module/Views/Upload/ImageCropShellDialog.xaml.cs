/*
 * Builds a scaled dialog shell whose data context is a new ImageCropViewModel and whose tab
 * content is a new ImageCropView.
 */
using System.Windows;

using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    public partial class ImageCropShellDialog : ScaledDialog
    {
        public ImageCropShellDialog()
        {
            this.InitializeComponent();
            this.DataContext = new ImageCropViewModel();
            this.TabShellContent.Content = new ImageCropView();
        }
    }
}
