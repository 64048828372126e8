/*
 * Dialog shell for the multiple-images-uploaded message. Its constructor sets a new
 * MultipleImagesUploadedDialogViewModel as the DataContext and puts a MultipleImagesUploadedView
 * into TabShellContent, so that view inherits the same view model.
 */
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Features.Services.Gallery.Common;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for MutilpleImagesUploadedShellDialog.xaml
    /// </summary>
    public partial class MutilpleImagesUploadedShellDialog : ScaledDialog
    {
        /// <summary>
        /// MutilpleImagesUploadedShellDialog constructor
        /// </summary>
        public MutilpleImagesUploadedShellDialog()
        {
            this.InitializeComponent();
            DataContext = new MultipleImagesUploadedDialogViewModel();
            TabShellContent.Content = new MultipleImagesUploadedView();
        }
    }
}
