/*
 * Checks and holds a BIOS setting name, its new value and a password for WMIHelper's set-setting
 * command, which serializes the request with Newtonsoft.Json. The name and value must be nonempty,
 * while a missing password becomes an empty string.
 */
using System;
using System.Diagnostics.Tracing;
using Ixvevo.Bridge.Logging;
using Newtonsoft.Json;
using Ixvevo.Bridge.Client.SDKs.WMISDK.Enums;
using Ixvevo.Bridge.Client.Utils;
using Constants = Ixvevo.Bridge.Client.SDKs.WMISDK.Constants;

namespace Ixvevo.Bridge.Client.SDKs.WMISDK.JsonObjects
{
    public sealed class SetBiosSettingRequest
    {
        [JsonProperty(PropertyName = Constants.NameJsonName)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = Constants.ValueJsonName)]
        public string Value { get; set; }

        [JsonProperty(PropertyName = Constants.PasswordJsonName)]
        // Allowed to be an empty string
        public string Password { get; set; }

        /// <summary>
        /// WMIHelper's dictionary overload creates one request per entry inside its loop, so an
        /// empty name or value in a later entry throws after earlier entries have already been
        /// sent.
        /// </summary>
        public SetBiosSettingRequest(string inName, string inValue, string inPassword)
        {
            string methodName = "SetBiosSettingRequest";
            var    utilHelper = new UtilHelper(SystemInformationEventSource.Log, WMIServiceErrors.ErrorMessages);

            if (string.IsNullOrEmpty(inName))
            {
                ArgumentNullException argException = new ArgumentNullException(nameof(Name));
                throw utilHelper.GenerateException(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }

            // Empty values are refused too, so no setting can be sent with an empty string as its
            // value.
            if (string.IsNullOrEmpty(inValue))
            {
                ArgumentNullException argException = new ArgumentNullException(nameof(Value));
                throw utilHelper.GenerateException(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }

            // Only null is replaced and an empty string passes unchanged, so the JSON always holds
            // a string password.
            if (inPassword == null)
            {
                inPassword = "";
            }

            Name          = inName;
            Value         = inValue;
            Password      = inPassword;
        }

    }
}
