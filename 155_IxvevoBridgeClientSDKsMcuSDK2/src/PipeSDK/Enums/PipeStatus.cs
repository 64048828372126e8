/*
 * Byte pipe connection states, numbered upward from 0x10.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Enums
{
    public enum PipeStatus : byte
    {
        ClientConnected = 0x10,
        ClientDisconnected = 0x11,
        ServerDisconnected = 0x12
    }
}
