/*
 * Reads a localization string from SMBIOS through the bridge SDK by decoding the first structure
 * of type 11 with Encoding.Default. Any exception is logged, reported as an event, and turned into
 * a null result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using Ixvevo.Bridge.Client.SDKs;
using Ixvevo.Bridge.Client.SDKs.SmbiosSDK;

namespace IXVEVO.Omen.FourZoneModule.Models
{
    public class FourZoneHsaClient
    {
        /// <summary>
        /// Get the localization info from SMBIOS
        /// </summary>
        public async Task<string> SMBiosCmd_GetLocalizationCodeAsync()
        {
            List<byte[]> returnData = null;
            string code = null;
            try
            {
                returnData = await SMBiosHelper.ReadType(11);
                if (returnData != null)
                {
                    // An empty list makes this indexer throw; the catch below handles that, so the
                    // caller gets null.
                    code = Encoding.Default.GetString(returnData[0]);
                }
            }
            catch (Exception ex)
            {
                OutputLogError(ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "SMBiosCmd_GetLocalizationCodeAsync: failed to to get the localization code");
            }

            return code;
        }

        private void OutputLogError(string message)
        {
            this.LogError($"{this} : {message}");
        }
    }
}
