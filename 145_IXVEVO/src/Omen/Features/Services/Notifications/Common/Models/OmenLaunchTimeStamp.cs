using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Models
{
    /// <summary>
    /// Model object specific to OmenLaunchTimeStamp for saving the OmenGameHub Launch Time
    /// </summary>
    [Serializable]
    public class OmenLaunchTimeStamp : IEntry
    {
        #region PROPERTIES

        /// <summary>
        /// The JSON name "id" differs from the "ID" key used by GetProperties and SetProperty, so
        /// both spellings must stay as they are.
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; } = string.Empty;

        /// <summary>
        /// Starts at -1 rather than 0 until a value is deserialized or set.
        /// </summary>
        [JsonProperty("AppLaunchTS")]
        public Int64 AppLaunchTS { get; set; } = -1;

        #endregion // PROPERTIES

        #region INTERFACE

        /// <summary>
        /// Keys must match the names SetProperty checks, so a stored record can be read back field
        /// by field.
        /// </summary>
        public Dictionary<string, object> GetProperties()
        {
            return new Dictionary<string, object>
            {
                { "ID", ID },
                { "AppLaunchTS", AppLaunchTS },
            };
        }

        public void SetProperty(string propertyName, string value)
        {
            // Any other name is ignored without error.
            if (propertyName == "ID") ID = value;                  
        }

        public void SetProperty(string propertyName, int value)
        {
            throw new NotImplementedException();
            
        }

        public void SetProperty(string propertyName, Int64 value)
        {
            if (propertyName == "AppLaunchTS") AppLaunchTS = value;
        }

        public void SetProperty(string propertyName, byte[] value)
        {
            throw new NotImplementedException();
        }

        #endregion // INTERFACE
    }
}
