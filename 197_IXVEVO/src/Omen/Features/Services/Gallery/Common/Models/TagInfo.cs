/*
 * Holds a tag key with its ID in the repository's property-map form. GetProperties exports both
 * strings, and the string SetProperty overload restores them by name.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

public class TagInfo : IEntry
{
    public Dictionary<string, object> GetProperties()
    {
        return new Dictionary<string, object>
        {
            { nameof(ID), ID },
            { nameof(TagKey), TagKey }
        };
    }

    /// <summary>
    /// The int, long and byte[] overloads ignore every name, because both properties are strings.
    /// </summary>
    public void SetProperty(string propertyName, int value)
    {
    }

    public void SetProperty(string propertyName, long value)
    {
    }

    /// <summary>
    /// Names other than ID and TagKey are ignored, and a null value is stored as null, replacing
    /// the empty default.
    /// </summary>
    public void SetProperty(string propertyName, string value)
    {
        switch (propertyName)
        {
            case nameof(ID):
                ID = value;
                break;
            case nameof (TagKey):
                TagKey = value;
                break;
            default:
                break;
        }
    }

    public void SetProperty(string propertyName, byte[] value)
    {
    }

    public string ID { get; set; } = string.Empty;

    public string TagKey { get; set; } = string.Empty;
}
