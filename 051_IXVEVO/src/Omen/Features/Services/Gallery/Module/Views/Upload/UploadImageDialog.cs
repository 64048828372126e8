/*
 * A ScaledDialog whose constructor loads its markup, then creates its own
 * UploadImageDialogViewmodel and sets it as the data context. Each dialog instance therefore gets
 * a fresh view model held in a readonly field.
 */
using System.Windows;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using IXVEVO.Omen.Core.Common.DPI;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for UploadImageDialog.xaml
    /// </summary>
    public partial class UploadImageDialog : ScaledDialog
    {
        private readonly UploadImageDialogViewmodel _uploadImageDialogViewmodel;

        public UploadImageDialog()
        {
            this.InitializeComponent();
            this._uploadImageDialogViewmodel = new UploadImageDialogViewmodel();
            this.DataContext = this._uploadImageDialogViewmodel;
        }
    }
}
