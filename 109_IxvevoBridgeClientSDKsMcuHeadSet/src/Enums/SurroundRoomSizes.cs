/*
 * Room size values, from Big (0) down to Small (2).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum SurroundRoomSizes
    {
        Big,
        Middle,
        Small
    }
}
