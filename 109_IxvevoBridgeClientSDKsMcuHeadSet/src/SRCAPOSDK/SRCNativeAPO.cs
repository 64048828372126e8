/*
 * Implements BaseSRCAPOService over the SECOMN64.dll calls in APONativeAPIs. InitializeAPO stores
 * the native handle in the inherited _apoHandle, which every later method passes on. InitializeAPO
 * must therefore run first and UnInitializeAPO last. InitializeAPOSettings sends type, IO
 * configuration and content type in that order and stops at the first failure. GetAPOInfo reads
 * the IO configuration and content type back as one pipe-separated string.
 */
using System;
using System.IO;
using System.Text;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK
{
    class SRCNativeAPO : BaseSRCAPOService
    {
        #region Public Method Definitions

        /// <summary>
        /// Initialize APO 
        /// </summary>
        /// <returns></returns>
        public override SEAPOCOMAPI_MESSAGE InitializeAPO()
        {
            if (!File.Exists(APONativeDriverFile))
                return SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_ERROR_WINDOWS_ERRORCODE;

            // The endpoint argument is fixed at 0. The handle is stored even if initialization
            // fails, so the returned status is the only sign of failure.
            _apoHandle = APONativeAPIs.SEAPOCOMAPI_Initialize(0);

            return (SEAPOCOMAPI_MESSAGE)APONativeAPIs.SEAPOCOMAPI_GetLastError();
        }

        public override SEAPOCOMAPI_MESSAGE InitializeAPOWithGUID(string guid)
        {
            // APONativeAPIs declares no GUID-based initializer, so no native call is made,
            // _apoHandle is left as it was and the result is always SEAPOCOMAPI_ERROR_UNKNOWN.
            return SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_ERROR_UNKNOWN;
        }

        /// <summary>
        /// Un-Initialize APO 
        /// </summary>
        /// <returns></returns>
        public override SEAPOCOMAPI_MESSAGE UnInitializeAPO()
        {
            // The Int32 from Free is discarded and _apoHandle is not cleared, so InitializeAPO
            // must run again before any other method is used.
            APONativeAPIs.SEAPOCOMAPI_Free(_apoHandle);

            return (SEAPOCOMAPI_MESSAGE)APONativeAPIs.SEAPOCOMAPI_GetLastError();
        }

        /// <summary>
        /// Fetch the current value of the given parameter  
        /// </summary>
        /// <param name="parameterID">APO Parameter ID</param>
        /// <returns></returns>
        public override Single GetAPOValue(APOParameterID parameterID)
        {
            return APONativeAPIs.SEAPOCOMAPI_GetUserParameter(_apoHandle, (int)parameterID);
        }

        /// <summary>
        /// Sets the value for the given parameter ID. 
        /// </summary>
        /// <param name="parameterID">Command ID</param>
        /// <param name="setValue">New parameter value to set</param>
        /// <returns></returns>
        public override SEAPOCOMAPI_MESSAGE SetAPOValue(APOParameterID parameterID, Single setValue)
        {
            // Unlike the other setters here, the status comes from the call's own return value
            // rather than SEAPOCOMAPI_GetLastError.
            return (SEAPOCOMAPI_MESSAGE)APONativeAPIs.SEAPOCOMAPI_SetUserParameter(_apoHandle, (int)parameterID, setValue);
        }

        /// <summary>
        /// Sets the value of the APO parameters to the factory defaults. 
        /// </summary>
        public override void ResetToDefault()
        {
            APONativeAPIs.SEAPOCOMAPI_ResetUserParameters(_apoHandle);
        }

        public override ReturnValueStructure GetAPOInfo()
        {
            string dataString = string.Empty;

            byte[] apoBuffer = new byte[APODriverBufferSize];

            // ReturnCode -1 is overwritten on every path out. ReturnMessage stays "UnKnown" unless
            // both reads succeed.
            ReturnValueStructure structure = new ReturnValueStructure { ReturnCode = -1, ReturnMessage = "UnKnown" };

            APONativeAPIs.SEAPOCOMAPI_GetIOConfig(_apoHandle, apoBuffer);

            SEAPOCOMAPI_MESSAGE apoRes = (SEAPOCOMAPI_MESSAGE)APONativeAPIs.SEAPOCOMAPI_GetLastError();
            if (apoRes != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_NO_ERROR)
            {
                structure.ReturnCode = (int)apoRes;
                return structure;
            }

            // The zeroed buffer leaves unwritten bytes as '\0', which Trim strips from both ends.
            // If the buffer holds "A" followed by zeros and the content type is "B", the message
            // ends as "A|B|", trailing separator included.
            dataString += Encoding.ASCII.GetString(apoBuffer).Trim('\0') + "|";

            apoRes = GetAPOContentTypeString(out string contentType);
            if (apoRes != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_NO_ERROR)
            {
                structure.ReturnCode = (int)apoRes;
                return structure;
            }
            dataString += contentType + "|";

            structure.ReturnCode = (int)apoRes;
            structure.ReturnMessage = dataString;

            return structure;
        }

        public override SEAPOCOMAPI_MESSAGE InitializeAPOSettings(APOTYPE apoType, APOIOTYPE apoIOType, APOContentType apoContentType)
        {
            //Set current APO settings
            SEAPOCOMAPI_MESSAGE eSetAPOInitStatus = SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_ERROR_UNKNOWN;

            // Each enum is sent as its member name via ToString(), so renaming an enum member
            // changes the text the library receives.
            APONativeAPIs.SEAPOCOMAPI_SetAPOType(_apoHandle, apoType.ToString());

            eSetAPOInitStatus = (SEAPOCOMAPI_MESSAGE)APONativeAPIs.SEAPOCOMAPI_GetLastError();

            // A failed step returns at once, so the later settings are never sent.
            if (eSetAPOInitStatus != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_NO_ERROR)
                return eSetAPOInitStatus;

            APONativeAPIs.SEAPOCOMAPI_SetIOConfig(_apoHandle, apoIOType.ToString());

            eSetAPOInitStatus = (SEAPOCOMAPI_MESSAGE)APONativeAPIs.SEAPOCOMAPI_GetLastError();

            if (eSetAPOInitStatus != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_NO_ERROR)
                return eSetAPOInitStatus;

            eSetAPOInitStatus = SetAPOContentType(apoContentType);

            return eSetAPOInitStatus;
        }

        #endregion
    }
}
