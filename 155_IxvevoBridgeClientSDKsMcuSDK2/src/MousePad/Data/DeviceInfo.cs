/*
 * Extends the common device-info type with read-only views of the firmware version, device ID and
 * profile number fields it inherits. It adds the per-index lighting effects, which GetDeviceInfo
 * fills with fifteen entries from reply bytes 11 to 25.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data
{
    public class DeviceInfo : Common.DataStructure.DeviceInfo
    {
        public byte[] FirmwareVer { get { return _firmwareVer; } }
        public byte[] DeviceID { get { return _deviceID; } }
        public byte ProfileNo { get { return _profileNo; } }

        public IndexLightingEffect[] _lightingEffect;
        public IndexLightingEffect[] LightingEffect { get { return _lightingEffect; } }
    }
}
