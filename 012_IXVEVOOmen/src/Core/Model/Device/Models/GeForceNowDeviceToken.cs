/*
 * Builds a URL from a configured format string and a temporary token fetched from a cloud API.
 * GetPromoUrl reads the SURFURL value and, only when it exists, awaits GetTempToken and puts the
 * token into the format string. GetTempToken needs the CLIENTID value and sends it with
 * DeviceModel.SystemUUID and the current Unix time in seconds. A missing config value gives an
 * empty string rather than an exception.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class GeForceNowDeviceToken
    {
        private static readonly string _clientidKey = "CLIENTID";
        private static readonly string _surfURL = "SURFURL";
        private readonly IConfigAccess _configAccess;

        public GeForceNowDeviceToken(IConfigAccess configAccess) {
            _configAccess = configAccess;
        }

        public async Task<string> GetPromoUrl()
        {
            string tokenUrl;
            if (_configAccess.TryGetValue(_surfURL, out tokenUrl))
            {
                var token = await GetTempToken();
                // If CLIENTID is missing, GetTempToken returns an empty string, so the URL is
                // still formatted, with nothing in place of the token.
                var retStr = string.Format(tokenUrl, token);
                return retStr;
            }
            return string.Empty;
        }

        public async Task<string> GetTempToken()
        {
            string clientId;
            if (_configAccess.TryGetValue(_clientidKey, out clientId))
            {
                long timestamp = Common.Utilities.DateTimeUtil.GetCurrentSecondSinceEpochUtc();
                // The seconds are sent as plain decimal digits with no separators.
                string timeStr = timestamp.ToString();

                // Each call builds a new client with its own auth provider and store; nothing is
                // reused between calls.
                var cloudApi = new CloudApi(new OCCAuthProvider(), new OCCCommonStore());
                return await cloudApi.GetTempToken(clientId, DeviceModel.SystemUUID, timeStr);
            }
            return string.Empty;
        }
    }
}
