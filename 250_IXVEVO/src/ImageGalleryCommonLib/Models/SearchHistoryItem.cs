using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using System;
using System.Collections.Generic;

namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents an item in the search history.
    /// </summary>
    public class SearchHistoryItem : IEntry
    {
        /// <summary>
        /// Gets or sets the value of the search history item.
        /// </summary>
        public string SearchHistoryValue { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier for the search history item.
        /// </summary>
        public string ID { get; set; }


        /// <summary>
        /// Retrieves the properties of the SearchHistoryItem as a dictionary.
        /// </summary>
        /// <returns>A dictionary containing the properties of the SearchHistoryItem.</returns>
        public Dictionary<string, object> GetProperties()
        {
            // Keys must match the SearchHistoryTable columns and the names handled by
            // SetProperty(string, string).
            return new Dictionary<string, object>()
            {
                { "ID", ID},
                { "SearchHistoryValue", SearchHistoryValue},
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchHistoryItem"/> class.
        /// </summary>
        public SearchHistoryItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchHistoryItem"/> class with the specified search history value.
        /// </summary>
        /// <param name="searchHistoryValue">The search history value.</param>
        public SearchHistoryItem(string searchHistoryValue)
        {
            // The ID is Unix time in milliseconds, stored as a string. ID is the table's primary
            // key, so two items created in the same millisecond get the same key. IDs of equal
            // length sort as text in creation order.
            ID = ((DateTimeOffset)DateTime.UtcNow).ToUnixTimeMilliseconds().ToString();
            SearchHistoryValue = searchHistoryValue;
        }

        /// <summary>
        /// Sets the value of a property based on its name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value to set.</param>
        public void SetProperty(string propertyName, int value)
        {
        }

        /// <summary>
        /// Sets the value of a property based on its name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value to set.</param>
        public void SetProperty(string propertyName, long value)
        {
        }

        /// <summary>
        /// Sets the value of a property based on its name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value to set.</param>
        public void SetProperty(string propertyName, string value)
        {
            // Names are matched case-sensitively, and unknown names are ignored.
            switch (propertyName)
            {
                case "ID":
                    ID = value;
                    break;
                case "SearchHistoryValue":
                    SearchHistoryValue = value;
                    break;
            }
        }

        /// <summary>
        /// Gets the length of the search history value.
        /// </summary>
        public int TextLength => SearchHistoryValue.Length;

        /// <summary>
        /// Sets the specified property with a byte array value.
        /// </summary>
        /// <param name="propertyName">The name of the property to set.</param>
        /// <param name="value">The byte array value to set.</param>
        public void SetProperty(string propertyName, byte[] value)
        {
        }

        /// <summary>
        /// Gets or sets the actual width of the element.
        /// </summary>
        public int ActualWidth { get; set; }
    }
}
