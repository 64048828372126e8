/*
 * Holds the outcome of a device registration call and defines a JSON-serializable record of string
 * fields. The result carries a status, an optional list of cloud device entries, an error message
 * that starts empty, and the HTTP status of the call. The record's JSON names match its property
 * names, and null values are skipped during serialization.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// Mutable outcome that DeviceRegistration fills in step by step and returns to callers.
    /// </summary>
    public class DeviceRegistrationResult : IDeviceRegistrationResult
    {
        public DeviceRegistrationStatus DeviceRegistrationStatus { get; set; }

        /// <summary>
        /// Null on failure or after an OK update, one entry after a new registration, and the
        /// parsed list of existing devices after a BadRequest.
        /// </summary>
        public List<CloudDeviceJson> Payload { get; set; }

        public string ErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// Stays at 0, the enum default, when the request threw before any status was read.
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; set; }
    }

    /// <summary>
    /// Plain data record that Json.NET maps to and from JSON, field by field.
    /// </summary>
    [Serializable]
    public class Dynamic
    {
        /// <summary>
        /// Each attribute repeats the property's own name, so its only effect is
        /// NullValueHandling.Ignore: null properties are left out when serializing, and null JSON
        /// values are not assigned when deserializing.
        /// </summary>
        [JsonProperty(PropertyName = "CodeName", NullValueHandling = NullValueHandling.Ignore)]
        public string CodeName { get; set; }
        [JsonProperty(PropertyName = "Url", NullValueHandling = NullValueHandling.Ignore)]
        public string Url { get; set; }
        [JsonProperty(PropertyName = "UrlType", NullValueHandling = NullValueHandling.Ignore)]
        public string UrlType { get; set; }
        [JsonProperty(PropertyName = "Title", NullValueHandling = NullValueHandling.Ignore)]
        public string Title { get; set; }
        [JsonProperty(PropertyName = "Description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }
        [JsonProperty(PropertyName = "ButtonText", NullValueHandling = NullValueHandling.Ignore)]
        public string ButtonText { get; set; }
        [JsonProperty(PropertyName = "ButtonParameter", NullValueHandling = NullValueHandling.Ignore)]
        public string ButtonParameter { get; set; }
        [JsonProperty(PropertyName = "msToShow", NullValueHandling = NullValueHandling.Ignore)]
        public string msToShow { get; set; }
        [JsonProperty(PropertyName = "validDaysAfterActivation", NullValueHandling = NullValueHandling.Ignore)]
        public string validDaysAfterActivation { get; set; }
    }
}
