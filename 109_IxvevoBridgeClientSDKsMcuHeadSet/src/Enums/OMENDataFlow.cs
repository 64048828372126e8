/*
 * Render (0) or capture (1) direction, without the eAll or count members of CmediaDataFlow.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    enum OMENDataFlow
    {
        Render, Capture
    }
}
