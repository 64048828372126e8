/*
 * Value type that pairs a device id with its jack kind, flow direction and state; its defaults are
 * 0, UnknowJack, eRender and UnknowState.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures
{
    struct CmediaDeviceInfo
    {
        public int id;
        public CmediaJackType JackType;
        public CmediaDataFlow DataFlow;
        public CmediaDeviceState DeviceState;
    }
}
