/*
 * Byte pairing state: 0 when not paired, 1 when paired.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    public enum WirelessPairingStatus : byte
    {
        NOT_PAIRED = 0,
        PAIRED = 1
    }
}
