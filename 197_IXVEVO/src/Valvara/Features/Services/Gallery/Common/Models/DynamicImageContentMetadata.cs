using System;
namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    /// <summary>
    /// Paged response whose items are image like counts.
    /// </summary>
    [Serializable]
    public class DynamicImageContentMetadata : BaseMetadataV2<ImageLikeMetadata>
    {
        
    }
}
