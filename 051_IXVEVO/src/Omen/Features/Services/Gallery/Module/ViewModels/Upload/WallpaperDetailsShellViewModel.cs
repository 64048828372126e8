using Prism.Commands;
using Prism.Services.Dialogs;
using IXVEVO.Omen.Core.Common.DialogAware;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    /// <summary>
    /// Dialog showing the details of one uploaded wallpaper; the caller passes it as "GalleryUploadDataObj".
    /// </summary>
    public class WallpaperDetailsShellViewModel : DialogAwareBindableBase
    {
        private GalleryUploadData _galleryUploadData;

        public GalleryUploadData GalleryUploadData
        {
            get => _galleryUploadData;
            set => SetProperty(ref _galleryUploadData, value);
        }

        public DelegateCommand CloseCommand { get; set; }

        public WallpaperDetailsShellViewModel()
        {
            CloseCommand = new DelegateCommand(RaiseRequestCloseEvent);
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            base.OnDialogOpened(parameters);
            if (parameters != null && parameters.ContainsKey("GalleryUploadDataObj"))
            {
                GalleryUploadData = parameters.GetValue<GalleryUploadData>("GalleryUploadDataObj");
            }
        }
    }
}
