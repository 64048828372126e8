/*
 * Two flags: whether eco mode is supported and whether it is enabled.
 */
namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct AMDECOMODE
    {
        public bool bIsEcoModeSupported;
        public bool bIsEcoModeEnabled;
    }
}
