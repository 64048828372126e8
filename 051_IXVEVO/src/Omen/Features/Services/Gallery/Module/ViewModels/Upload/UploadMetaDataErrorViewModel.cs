using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    /// <summary>
    /// A metadata error the service gave for one item of an upload request: the item's index in
    /// the request and the field name (e.g. "title").
    /// </summary>
    public class UploadMetaDataErrorViewModel : BindableBase
    {
        public int ItemIndex { get; set; }

        public string Field { get; set; }
    }
}
