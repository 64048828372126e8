/*
 * Decides whether the machine is one of a fixed set of models by reading one SMBIOS type 2 string
 * and looking it up in a hard-coded list of four-character IDs. Any failure while reading is
 * rethrown as an exception built by a shared helper that uses this SDK's error messages.
 */
using Ixvevo.Bridge.Client.SDKs.SmbiosSDK;
using Ixvevo.Bridge.Client.SDKs.SmbiosSDK.Enums;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.IsOMENSDK.Enums;

namespace Ixvevo.Bridge.Client.SDKs.IsOMENSDK
{
    public class IsOMENHelper
    {
        static SystemInformationEventSource logger = SystemInformationEventSource.Log;
        /// <summary>
        /// This must stay below logger, because static initializers run in textual order and moving
        /// it above would hand it a null logger.
        /// </summary>
        static UtilHelper utilHelper = new UtilHelper(logger, IsOMENErrors.ErrorMessages);

        private static int TYPE_2_PRODUCT_NAME_INDEX = 5;
        private static List<string> systemId = new List<string>
        {
            "8307","8308","8309","8437","839F","8268","82E0","81B6","8375","8376",
            "838F","8390","8391","8466","8467","8468","8392","8393","8394","8469",
            "846A","846B","83A5","83A6","84F6","84DA","84DB","84DC","8574","8575",
            "860A","84FD","8509","84FE","8600","8601","8603","8604","8572","8573","86D2","86D3"
        };

        public static async Task<bool> IsOMEN()
        {
            string methodName = "IsOMEN";

            bool result = false;
            try
            {
                List<string> SystemID = new List<string>();
                SystemID = await SMBiosHelper.ReadString((int)SmBiosTypes.TYPE_2, TYPE_2_PRODUCT_NAME_INDEX);
                // Only the first returned string is checked, with exact, case-sensitive matching;
                // an empty result gives false.
                if (SystemID.Count > 0 && systemId.Contains(SystemID[0]))
                    result = true;
            }
            catch (Exception ex)
            {
                throw utilHelper.GenerateException(methodName, ex.Message, ex, 0, EventLevel.Warning);
            }
            return result;
        }
    }
}
