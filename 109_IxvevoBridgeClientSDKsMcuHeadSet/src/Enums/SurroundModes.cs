/*
 * Surround mode values: MusicMode is 0 and MovieMode is 1.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum SurroundModes
    {
        MusicMode, MovieMode
    }
}
