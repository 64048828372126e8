// The models below are kept in Gallery.Common (197); this library uses them under their own names.
global using BaseMetadata = IXVEVO.Omen.Features.Services.Gallery.Common.Models.BaseMetadata;
global using DynamicImageContentMetadata = IXVEVO.Omen.Features.Services.Gallery.Common.Models.DynamicImageContentMetadata;
global using Game = IXVEVO.Omen.Features.Services.Gallery.Common.Models.Game;
global using ImageLikeCountMetadata = IXVEVO.Omen.Features.Services.Gallery.Common.Models.ImageLikeCountMetadata;
global using ImageMetadata = IXVEVO.Omen.Features.Services.Gallery.Common.Models.ImageMetadata;
global using ImageTags = IXVEVO.Omen.Features.Services.Gallery.Common.Models.ImageTags;
global using UserImageMetadataRequest = IXVEVO.Omen.Features.Services.Gallery.Common.Models.UserImageMetadataRequest;
global using UserImageMetadataResponse = IXVEVO.Omen.Features.Services.Gallery.Common.Models.UserImageMetadataResponse;
global using Wallpaper = IXVEVO.Omen.Features.Services.Gallery.Common.Models.Wallpaper;
global using WallpaperBase = IXVEVO.Omen.Features.Services.Gallery.Common.Models.WallpaperBase;
global using WallpaperCollection = IXVEVO.Omen.Features.Services.Gallery.Common.Models.WallpaperCollection;
global using WallpaperCollectionMetadata = IXVEVO.Omen.Features.Services.Gallery.Common.Models.WallpaperCollectionMetadata;
global using WallpaperMetadata = IXVEVO.Omen.Features.Services.Gallery.Common.Models.WallpaperMetadata;
global using WallpaperMetadataV2 = IXVEVO.Omen.Features.Services.Gallery.Common.Models.WallpaperMetadataV2;
global using ImageGalleryStore = IXVEVO.Omen.Features.Services.Gallery.Common.Utility.ImageGalleryStore;
