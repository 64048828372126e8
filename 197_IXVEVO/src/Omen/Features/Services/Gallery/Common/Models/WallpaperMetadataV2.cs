/*
 * Binds the generic BaseMetadataV2 to Wallpaper and adds no members of its own.
 */
using System;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class WallpaperMetadataV2 : BaseMetadataV2<Wallpaper>
{
}
