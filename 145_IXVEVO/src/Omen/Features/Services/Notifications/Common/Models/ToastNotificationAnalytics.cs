using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Models
{
    /// <summary>
    /// This class represents Toast Notification Analytics Model.
    /// </summary>
    [Serializable]
    public class ToastNotificationAnalytics : IEntry
    {
        #region PROPERTIES

        /// <summary>
        /// JSON keys are camelCase, while the GetProperties keys match the property names; the two
        /// sets are separate.
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; } = string.Empty;
        
        /// <summary>
        /// The counters are Int64, so they go through the long overload of SetProperty, not the int
        /// one.
        /// </summary>
        [JsonProperty("toastShown")]
        public Int64 ToastShown { get; set; }
        
        [JsonProperty("toastDismiss")]
        public Int64 ToastDismiss { get; set; }

        [JsonProperty("toastClick")]
        public Int64 ToastClick { get; set; }

        [JsonProperty("toastReshow")]
        public Int64 ToastReshow { get; set; }

        [JsonProperty("toastBlockForAll")]
        public Int64 ToastBlockForAll { get; set; }

        [JsonProperty("toastBlockForOGH")]
        public Int64 ToastBlockForOGH { get; set; }

        #endregion // PROPERTIES


        #region INTERFACE
        /// <summary>
        /// This function will be used to get properties of this class.
        /// </summary>
        public Dictionary<string, object> GetProperties()
        {
            // Each counter key must match a case label in SetProperty(string, long). If one side
            // is renamed, that counter is no longer set.
            return new Dictionary<string, object>
            {
                { "ID", ID },
                { "ToastShown", ToastShown },
                { "ToastDismiss", ToastDismiss },
                { "ToastClick", ToastClick },
                { "ToastReshow", ToastReshow },
                { "ToastBlockForAll", ToastBlockForAll },
                { "ToastBlockForOGH", ToastBlockForOGH },
            };     
        }

        /// <summary>
        /// Only the name "ID" is acted on; every other name is ignored.
        /// </summary>
        private void SetPropertyValue<TValue>(string propertyName, TValue value)
        {
            if (propertyName == "ID") this.ID = value as string;
          
            return;
        }

        /// <summary>
        /// Virtual, so a derived class can take over counter assignment. Names not listed leave
        /// every counter unchanged.
        /// </summary>
        public virtual void SetProperty(string propertyName, long value)
        {
            switch (propertyName)
            {
                case "ToastShown": this.ToastShown = value; break;
                case "ToastDismiss": this.ToastDismiss = value; break;
                case "ToastClick": this.ToastClick = value; break;
                case "ToastReshow": this.ToastReshow = value; break;
                case "ToastBlockForAll": this.ToastBlockForAll = value; break;
                case "ToastBlockForOGH": this.ToastBlockForOGH = value; break;
            }
        }
        /// <summary>
        /// Stub. Needs no implementation as no int member is used here.
        /// </summary>
        public void SetProperty(string propertyName, int value)
        {
            
        }

        /// <summary>
        /// Sets the ID when the name is "ID"; every other name is ignored.
        /// </summary>
        public void SetProperty(string propertyName, string value)
        {
            this.SetPropertyValue(propertyName, value);
            
        }

        public void SetProperty(string propertyName, byte[] value)
        {
            this.SetPropertyValue(propertyName, value);
        }

        #endregion INTERFACE
    }
}
