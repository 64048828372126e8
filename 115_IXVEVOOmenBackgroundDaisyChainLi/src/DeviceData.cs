/*
 * Pairs a port number with the fan information read for that port.
 */
using Ixvevo.Bridge.Client.SDKs.TyphonChasisLightingSDK;

namespace IXVEVO.Omen.Background.DaisyChainLightingBg
{
    public class DeviceData
    {
        public byte PortNumber { get; set; }
        public LEDFanInfo FanInfo { get; set; }
    }
}
