/*
 * Selects the surround setting to address: mode (0) or room size (1).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum SurroundFeatures
    {
        Mode,
        RoomSize
    }
}
