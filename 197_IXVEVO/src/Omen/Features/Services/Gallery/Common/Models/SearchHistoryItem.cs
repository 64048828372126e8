/*
 * Stores one search text and converts it to and from the repository's property-map form.
 * GetProperties exports ID and SearchHistoryValue, and the string SetProperty overload writes them
 * back by name. The value constructor stamps an ID from the clock, while the empty constructor
 * leaves both strings null for SetProperty to fill.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models;

public class SearchHistoryItem : IEntry
{
    
    public string SearchHistoryValue { get; set; }

    public string ID { get; set; }
    
    
    public Dictionary<string, object> GetProperties()
    {
        return new Dictionary<string, object>
        {
            { nameof(ID), ID },
            { nameof(SearchHistoryValue), SearchHistoryValue}
        };
    }

    /// <summary>
    /// Construct an empty SearchHistoryItem instance
    /// </summary>
    public SearchHistoryItem()
    {
    }

    public SearchHistoryItem(string searchHistoryValue)
    {
        // The ID is the UTC time as a decimal count of milliseconds since 1970, so two items built
        // in the same millisecond get equal IDs.
        ID = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        SearchHistoryValue = searchHistoryValue;
    }

    public void SetProperty(string propertyName, int value)
    {
    }

    public void SetProperty(string propertyName, long value)
    {
    }

    public void SetProperty(string propertyName, string value)
    {
        switch (propertyName)
        {
            case nameof(ID):
                ID = value;
                break;
            case nameof (SearchHistoryValue):
                SearchHistoryValue = value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reading this throws while SearchHistoryValue is still null, as it is after the empty
    /// constructor.
    /// </summary>
    public int TextLength => SearchHistoryValue.Length;

    public void SetProperty(string propertyName, byte[] value)
    {
    }

    public int ActualWidth { get; set; }
}
