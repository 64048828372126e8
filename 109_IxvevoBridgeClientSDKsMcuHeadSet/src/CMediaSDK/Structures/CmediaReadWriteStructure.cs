/*
 * Describes one driver access: the target device, a named property, read or write, and the byte
 * payloads to write.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures
{
    class CmediaReadWriteStructure
    {
        public CmediaJackDeviceInfo JackInfo { get; set; }
        public string ApiPropertyName { get; set; }
        public CmediaDriverReadWrite ReadWrite { get; set; }
        /// <summary>
        /// Raw bytes, of the same type that ClientData.GetByteArryFromSetValue returns.
        /// </summary>
        public byte[] WriteData { get; set; }
        public bool IsWriteExtra { get; set; }
        public byte[] WriteExtraData { get; set; }
    }
}
