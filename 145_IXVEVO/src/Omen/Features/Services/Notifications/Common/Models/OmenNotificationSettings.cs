using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Models
{
    /// <summary>
    /// Model object specific to OmenNotificationSettings for saving the particular Omen Notification Settings
    /// </summary>
    [Serializable]
    public class OmenNotificationSettings : IEntry
    {
        #region PROPERTIES

        [JsonProperty("category")]
        public string Category { get; set; } = string.Empty;

        /// <summary>
        /// The JSON key "enableAlerts" is independent of the property name, so renaming the
        /// property leaves stored JSON readable.
        /// </summary>
        [JsonProperty("enableAlerts")]
        public bool EnableNotification { get; set; }

        [JsonProperty("alertStyle")]
        public string AlertStyle { get; set; } = string.Empty;

        #endregion // PROPERTIES

        #region INTERFACE

        string IEntry.ID
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// EnableNotification is returned as a bool, but it comes back through the int overload of
        /// SetProperty.
        /// </summary>
        public Dictionary<string, object> GetProperties()
        {
            return new Dictionary<string, object>
            {
                { "Category", Category },
                { "EnableNotification", EnableNotification },
                { "AlertStyle", AlertStyle }
            };
        }

        public void SetProperty(string propertyName, string value)
        {
            // Each name is checked separately, and an unknown name changes nothing.
            if (propertyName == "Category") this.Category = value;
            if (propertyName == "AlertStyle") this.AlertStyle = value;
        }

        public void SetProperty(string propertyName, byte[] value)
        {
            throw new NotImplementedException();
        }

        public void SetProperty(string propertyName, Int64 value)
        {
            throw new NotImplementedException();
        }

        public void SetProperty(string propertyName, int value)
        {
            // Any nonzero value means enabled: 0 gives false, and 1 or -1 gives true.
            if (propertyName == "EnableNotification") this.EnableNotification = value != 0;
        }

        #endregion // INTERFACE
    }
}
