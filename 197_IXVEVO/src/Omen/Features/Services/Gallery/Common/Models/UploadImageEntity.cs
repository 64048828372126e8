using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

/// <summary>
/// Local record of an uploaded image per user. GetProperties and the string SetProperty must list
/// the same three names, or a column is written but never read back.
/// </summary>
[Serializable]
public class UploadImageEntity : IEntry
{
    public string ID { get; set; }

    public string UserId { get; set; }

    public string LatestHash { get; set; }

    /// <summary>
    /// Get property list of this type
    /// </summary>
    /// <returns>Keyvalue pair list</returns>
    public Dictionary<string, object> GetProperties()
    {
        // Values may be null, since these properties have no initializers.
        return new Dictionary<string, object>()
        {
            { nameof(ID), ID },
            { nameof(UserId), UserId },
            { nameof(LatestHash), LatestHash },
        };
    }

    /// <summary>
    /// Set int property value
    /// </summary>
    /// <param name="propertyName">Property name</param>
    /// <param name="value">Property value</param>
    public void SetProperty(string propertyName, int value)
    {
    }

    /// <summary>
    /// Set long property value
    /// </summary>
    /// <param name="propertyName">Property name</param>
    /// <param name="value">Property value</param>
    public void SetProperty(string propertyName, long value)
    {
    }

    /// <summary>
    /// Set string property value
    /// </summary>
    /// <param name="propertyName">Property name</param>
    /// <param name="value">Property value</param>
    public void SetProperty(string propertyName, string value)
    {
        // There is no default branch, so an unrecognized name is ignored without error.
        switch (propertyName)
        {
            case nameof(ID):
                this.ID = value;
                break;
            case nameof(this.UserId):
                this.UserId = value;
                break;
            case nameof(this.LatestHash):
                this.LatestHash = value;
                break;
        }
    }

    public void SetProperty(string propertyName, byte[] value)
    {
    }
}
