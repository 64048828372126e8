/*
 * Holds the password, the only field, for the set-defaults command; no argument is rejected, so
 * construction never throws.
 */
using System.Diagnostics.Tracing;
using Ixvevo.Bridge.Logging;
using Newtonsoft.Json;
using Ixvevo.Bridge.Client.SDKs.WMISDK.Enums;
using Ixvevo.Bridge.Client.Utils;
using Constants = Ixvevo.Bridge.Client.SDKs.WMISDK.Constants;

namespace Ixvevo.Bridge.Client.SDKs.WMISDK.JsonObjects
{
    public sealed class SetBiosSystemDefaultsRequest
    {
        [JsonProperty(PropertyName = Constants.PasswordJsonName)]
        // Allowed to be an empty string
        public string Password { get; set; }

        public SetBiosSystemDefaultsRequest(string inPassword)
        {
            // Null becomes an empty string, so the serialized password is never null.
            if (inPassword == null)
            {
                inPassword = "";
            }

            Password = inPassword;
        }
    }
}
