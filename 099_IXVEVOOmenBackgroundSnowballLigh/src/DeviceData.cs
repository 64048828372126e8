/*
 * Holds the per-device port, type, rotation and fan details as settable properties.
 */
using Ixvevo.Bridge.Client.SDKs.TyphonChasisLightingSDK;

namespace IXVEVO.Omen.Background.SnowballLightingBg;
public class DeviceData
{
    public byte PortNumber { get; set; }
    public byte DeviceType { get; set; }
    public byte Rotate { get; set; }
    public LEDFanInfo FanInfo { get; set; }
}
