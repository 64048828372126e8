/*
 * Lists the upload states from New to UploadFailed; members take the implicit values 0 through 5.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public enum ImageUploadStatus
    {
        New,
        NeedsResize,
        Uploading,
        Uploaded,
        WaitingForUpload,
        UploadFailed,
    }
}
