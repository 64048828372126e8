/*
 * Lists the outcomes a device registration can report. The StringEnumConverter makes Json.NET
 * write and read each value by its member name, such as "Success", not by its number, while each
 * Description holds a separate label.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace IXVEVO.UnifiedLogin.Utilities.DeviceRegistration.Interfaces
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceRegistrationStatus
    {
        /// <summary>
        /// Because Fail is declared first, it has value 0, so an unset status reads as Fail. Fail
        /// and the three members after Success are all marked obsolete.
        /// </summary>
        [Description("ERROR")]
        [System.Obsolete("DeviceRegistrationStatus.Fail has design issues.Please use DeviceRegistrationResult.Error; and check DRS document for detailed topic")]
        Fail,
        [Description("OK")]
        Success,
        [Description("DEVICE ALREADY REGISTERED")]
        [System.Obsolete("DeviceRegistrationStatus.Fail has design issues.Please use DeviceRegistrationResult.AlreadyRegistered; and check DRS document for detailed topic")]
        AlreadyRegistered,
        [Description("TOO MANY DEVICES")]
        [System.Obsolete("DeviceRegistrationStatus.Fail has design issues.Please use DeviceRegistrationResult.TooManyDevices; and check DRS document for detailed topic")]
        TooManyDevices,
        [Description("USER NOT AUTHENTICATED")]
        [System.Obsolete("DeviceRegistrationStatus.Fail has design issues.Please use DeviceRegistrationResult.NotAuthenticated; and check DRS document for detailed topic")]
        NotAuthenticated
    }
}
