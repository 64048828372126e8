/*
 * Models an image collection, both as service JSON and as a flat property map for the local
 * repository. GetProperties exports all thirteen fields by nameof. The int, long and string
 * SetProperty overloads restore each field according to its type, and the byte[] overload does
 * nothing. Numbers default to -1 and most strings to empty, so an absent value can be told apart
 * from zero.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

[Serializable]
public class WallpaperCollection : IEntry
{
    /// <summary>
    /// Sort direction strings, kept separate from the same values on Wallpaper.
    /// </summary>
    public static readonly string _sort_Asc = "ASC";
    public static readonly string _sort_Desc = "DESC";
    [JsonProperty("id")] public string ID { get; set; } = string.Empty;
    /// <summary>
    /// Name is virtual and has no default, so it is null when neither JSON nor the repository sets
    /// it.
    /// </summary>
    [JsonProperty("name")] public virtual string Name { get; set; }

    [JsonProperty("type")] public string Type { get; set; } = string.Empty;

    [JsonProperty("author")] public string Author { get; set; } = string.Empty;

    /// <summary>
    /// These three dates have no JsonProperty, so Newtonsoft fills them only from keys that match
    /// the property names. Otherwise they stay at -1.
    /// </summary>
    public long VisibilityStartDate { get; set; } = -1;
    public long VisibilityEndDate { get; set; } = -1;
    public long DeleteDate { get; set; } = -1;

    [JsonProperty("cover_pic")] public string CoverPicture { get; set; } = string.Empty;
    [JsonProperty("cover_pic_url")] public string CoverPictureURL { get; set; } = string.Empty;


    [JsonProperty("title_tile_color")] public string TitleTileColor { get; set; } = string.Empty;
    /// <summary>
    /// -1 separates an unknown image count from a collection that has zero images.
    /// </summary>
    [JsonProperty("image_count")] public int ImageCount { get; set; } = -1;
    [JsonProperty("created_at")] public long CreatedAt { get; set; } = -1;
    [JsonProperty("updated_at")] public long UpdatedAt { get; set; } = -1;

    /// <summary>
    /// Returns a new map on each call, with keys spelled by nameof so that they match the
    /// SetProperty switches exactly. The ints and longs are boxed as their own types.
    /// </summary>
    public Dictionary<string, object> GetProperties()
    {
        return new Dictionary<string, object>()
        {
            { nameof(ID), ID },
            { nameof(Name), Name },
            { nameof(Type), Type },
            { nameof(Author), Author },
            { nameof(VisibilityStartDate), VisibilityStartDate },
            { nameof(VisibilityEndDate), VisibilityEndDate },
            { nameof(DeleteDate), DeleteDate },
            { nameof(CoverPicture), CoverPicture },
            { nameof(CoverPictureURL), CoverPictureURL },
            { nameof(TitleTileColor), TitleTileColor },
            { nameof(ImageCount), ImageCount },
            { nameof(CreatedAt), CreatedAt },
            { nameof(UpdatedAt), UpdatedAt },
        };
    }

    /// <summary>
    /// ImageCount is the only int field, so this overload ignores every other name.
    /// </summary>
    public void SetProperty(string propertyName, int value)
    {
        switch (propertyName)
        {
            case nameof(ImageCount):
                ImageCount = value;
                break;
        }
    }

    /// <summary>
    /// Receives the three visibility and delete dates and the two timestamps. ImageCount passed
    /// here is ignored because it is an int.
    /// </summary>
    public void SetProperty(string propertyName, long value)
    {
        switch (propertyName)
        {
            case nameof(VisibilityStartDate):
                VisibilityStartDate = value;
                break;
            case nameof(VisibilityEndDate):
                VisibilityEndDate = value;
                break;
            case nameof(DeleteDate):
                DeleteDate = value;
                break;
            case nameof(CreatedAt):
                CreatedAt = value;
                break;
            case nameof(UpdatedAt):
                UpdatedAt = value;
                break;
        }
    }

    /// <summary>
    /// Receives the seven string fields. An unknown name is ignored, and a null value replaces the
    /// empty default, or the null Name.
    /// </summary>
    public void SetProperty(string propertyName, string value)
    {
        switch (propertyName)
        {
            case nameof(ID):
                ID = value;
                break;
            case nameof(Name):
                Name = value;
                break;
            case nameof(Type):
                Type = value;
                break;
            case nameof(Author):
                Author = value;
                break;
            case nameof(CoverPicture):
                CoverPicture = value;
                break;
            case nameof(CoverPictureURL):
                CoverPictureURL = value;
                break;
            case nameof(TitleTileColor):
                TitleTileColor = value;
                break;
        }
    }

    /// <summary>
    /// This overload does nothing, because no field is a byte array.
    /// </summary>
    public void SetProperty(string propertyName, byte[] value)
    {
    }
}
