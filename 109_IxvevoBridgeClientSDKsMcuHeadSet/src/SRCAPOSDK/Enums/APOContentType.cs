/*
 * Content categories numbered 0 to 3, with AnyContent as 0.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.Enums
{
    enum APOContentType
    {
        AnyContent = 0,
        Voice,
        Movie,
        OverDesk
    }
}
