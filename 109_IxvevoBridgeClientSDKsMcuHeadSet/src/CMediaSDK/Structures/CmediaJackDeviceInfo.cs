/*
 * Adds three int fields, named after the DSP0 and extra-stream flag enums, to a device record.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures
{
    class CmediaJackDeviceInfo
    {
        /// <summary>
        /// This is a field, not a property, so members of the struct can be assigned in place.
        /// </summary>
        public CmediaDeviceInfo DevInfo;
        public int CMediaDSP0 { get; set; }
        public int ThirdPartyDSP0 { get; set; }
        public int ExtraStreamFunc { get; set; }
    }
}
