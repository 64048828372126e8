using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures;
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK
{
    /// <summary>
    /// Stand-in for the C-Media audio driver service of one headset. The vendor driver library is
    /// not part of this build, so no audio device is ever found and every driver call answers
    /// with CommonError.
    /// </summary>
    class CmediaSDKService
    {
        private const Int32 CommonError = -1;

        public string AudiodeviceID { get; private set; } = string.Empty;

        public Int32 GetAudioDevice()
        {
            return CommonError;
        }

        public Int32 UpdateDeviceID()
        {
            return CommonError;
        }

        public ReturnValueStructure ConfigureJackDeviceData(CmediaDataFlow dataFlow, CmediaDriverReadWrite readWrite, ClientData clientData)
        {
            return new ReturnValueStructure() { ReturnCode = CommonError };
        }

        public ReturnValueStructure GetDSP0FeatureIsSupport(CmediaDataFlow dataFlow, CMediaDSP0Features feature)
        {
            return new ReturnValueStructure() { ReturnCode = CommonError };
        }
    }
}
