/*
 * Represents a game as a row entry: GetProperties hands out its four string fields by column name,
 * and SetProperty writes them back one at a time. The same fields also carry JSON names for
 * deserialization.
 */
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class Game : IEntry
    {
        /// <summary>
        /// The keys match the GameName table's columns, so both lists must change together.
        /// </summary>
        public Dictionary<string, object> GetProperties()
        {
            return new Dictionary<string, object>()
            {
                {"ID", ID },
                {"Title", Title },
                {"AlternativeTitles", AlternativeTitles },
                {"Genre", Genre },
            };
        }

        public void SetProperty(string propertyName, string value)
        {
            // Unknown property names fall through the switch and are ignored without error.
            switch (propertyName)
            {
                case "ID": ID = value; break;
                case "Title": Title = value; break;
                case "AlternativeTitles": AlternativeTitles = value; break;
                case "Genre": Genre = value; break;
            }
        }

        /// <summary>
        /// Every column is a string, so the byte array, long and int overloads throw
        /// NotSupportedException.
        /// </summary>
        public void SetProperty(string propertyName, byte[] value)
        {
            throw new NotSupportedException();
        }

        public void SetProperty(string propertyName, long value)
        {
            throw new NotSupportedException();
        }

        public void SetProperty(string propertyName, int value)
        {
            throw new NotSupportedException();
        }

        [JsonProperty("displayName")]
        public String ID { get; set; } = string.Empty;   
        [JsonProperty("title")]
        public String Title { get; set; } = string.Empty;
        [JsonProperty("alternative_titles")]
        public String AlternativeTitles { get; set; } = string.Empty;
        [JsonProperty("genre")]
        public String Genre { get; set; } = string.Empty;  
    }

}
