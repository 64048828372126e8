/*
 * Implements BaseSRCAPOService over the SECOMN64U1.dll calls in APOUSB1APIs. It mirrors
 * SRCNativeAPO except that GUID-based initialization is supported. Either initializer stores the
 * native handle in the inherited _apoHandle, which every later method passes on until
 * UnInitializeAPO frees it. InitializeAPOSettings applies type, IO configuration and content type
 * in order, and GetAPOInfo joins the IO configuration and content type into one "|"-terminated
 * string.
 */
using System;
using System.IO;
using System.Text;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK
{
    class SRCUSB1APO : BaseSRCAPOService
    {
        #region Public Method Definitions

        /// <summary>
        /// Initialize APO 
        /// </summary>
        /// <returns></returns>
        public override SEAPOCOMAPI_MESSAGE InitializeAPO()
        {
            // Both initializers check APOUSB1DriverFile before any native call. When it is absent
            // they return SEAPOCOMAPI_ERROR_WINDOWS_ERRORCODE and leave _apoHandle unchanged.
            if (!File.Exists(APOUSB1DriverFile))
                return SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_ERROR_WINDOWS_ERRORCODE;

            _apoHandle = APOUSB1APIs.SEAPOCOMAPI_Initialize(0);

            return (SEAPOCOMAPI_MESSAGE)APOUSB1APIs.SEAPOCOMAPI_GetLastError();
        }

        public override SEAPOCOMAPI_MESSAGE InitializeAPOWithGUID(string guid)
        {
            if (!File.Exists(APOUSB1DriverFile))
                return SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_ERROR_WINDOWS_ERRORCODE;

            // The endpoint and the trailing integer are both fixed at 0. The handle is stored
            // whatever the outcome, so callers must check the returned status.
            _apoHandle = APOUSB1APIs.SEAPOCOMAPI_InitializeEx(0, guid, 0);

            return (SEAPOCOMAPI_MESSAGE)APOUSB1APIs.SEAPOCOMAPI_GetLastError();
        }

        /// <summary>
        /// Un-Initialize APO 
        /// </summary>
        /// <returns></returns>
        public override SEAPOCOMAPI_MESSAGE UnInitializeAPO()
        {
            // _apoHandle keeps its value after the free, so InitializeAPO or InitializeAPOWithGUID
            // must run again before this object is used.
            APOUSB1APIs.SEAPOCOMAPI_Free(_apoHandle);

            return (SEAPOCOMAPI_MESSAGE)APOUSB1APIs.SEAPOCOMAPI_GetLastError();
        }

        /// <summary>
        /// Fetch the current value of the given parameter  
        /// </summary>
        /// <param name="parameterID">APO Parameter ID</param>
        /// <returns></returns>
        public override Single GetAPOValue(APOParameterID parameterID)
        {
            // The raw Single is returned with no status check, so a failure can only be seen
            // through SEAPOCOMAPI_GetLastError.
            return APOUSB1APIs.SEAPOCOMAPI_GetUserParameter(_apoHandle, (int)parameterID);
        }

        /// <summary>
        /// Sets the value for the given parameter ID. 
        /// </summary>
        /// <param name="parameterID">Command ID</param>
        /// <param name="setValue">New parameter value to set</param>
        /// <returns></returns>
        public override SEAPOCOMAPI_MESSAGE SetAPOValue(APOParameterID parameterID, Single setValue)
        {
            return (SEAPOCOMAPI_MESSAGE)APOUSB1APIs.SEAPOCOMAPI_SetUserParameter(_apoHandle, (int)parameterID, setValue);
        }

        /// <summary>
        /// Sets the value of the APO parameters to the factory defaults. 
        /// </summary>
        public override void ResetToDefault()
        {
            // The native result is dropped, so a failed reset is not reported to the caller.
            APOUSB1APIs.SEAPOCOMAPI_ResetUserParameters(_apoHandle);
        }

        public override ReturnValueStructure GetAPOInfo()
        {
            string dataString = string.Empty;

            byte[] apoBuffer = new byte[APODriverBufferSize];

            ReturnValueStructure structure = new ReturnValueStructure { ReturnCode = -1, ReturnMessage = "UnKnown" };

            APOUSB1APIs.SEAPOCOMAPI_GetIOConfig(_apoHandle, apoBuffer);

            // GetIOConfig's own return value is ignored, and its status is taken from
            // SEAPOCOMAPI_GetLastError.
            SEAPOCOMAPI_MESSAGE apoRes = (SEAPOCOMAPI_MESSAGE)APOUSB1APIs.SEAPOCOMAPI_GetLastError();
            if (apoRes != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_NO_ERROR)
            {
                structure.ReturnCode = (int)apoRes;
                return structure;
            }

            dataString += Encoding.ASCII.GetString(apoBuffer).Trim('\0') + "|";

            // GetAPOContentTypeString comes from the base class. On failure, its status becomes
            // ReturnCode and the IO configuration already read is discarded.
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
            // ToString() sends each enum's member name, so the names must match the text the
            // library accepts.
            APOUSB1APIs.SEAPOCOMAPI_SetAPOType(_apoHandle, apoType.ToString());

            eSetAPOInitStatus = (SEAPOCOMAPI_MESSAGE)APOUSB1APIs.SEAPOCOMAPI_GetLastError();

            if (eSetAPOInitStatus != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_NO_ERROR)
                return eSetAPOInitStatus;

            APOUSB1APIs.SEAPOCOMAPI_SetIOConfig(_apoHandle, apoIOType.ToString());

            eSetAPOInitStatus = (SEAPOCOMAPI_MESSAGE)APOUSB1APIs.SEAPOCOMAPI_GetLastError();

            if (eSetAPOInitStatus != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_NO_ERROR)
                return eSetAPOInitStatus;

            // The final step goes through the base class's SetAPOContentType, and its status is
            // the method's result.
            eSetAPOInitStatus = SetAPOContentType(apoContentType);

            return eSetAPOInitStatus;
        }

        #endregion
    }
}
