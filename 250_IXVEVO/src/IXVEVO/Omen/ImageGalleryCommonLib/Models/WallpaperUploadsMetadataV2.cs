using System;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Wrapper class that encapsulates wallpaper images and metadata(version) with methods to serialize and deserialize
    /// the data.
    /// </summary>
    [Serializable]
    public class WallpaperUploadsMetadataV2 : BaseMetadataV2<WallpaperUploads>
    {
        // All base class properties and methods are sufficient for client's use. No additional
        // class definitions are required here.
    }
}
