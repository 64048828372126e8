/*
 * Audio flow directions numbered 0 to 2, followed by a count member equal to 3.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum CmediaDataFlow
    {
        eRender,
        eCapture,
        eAll,
        DATAFLOW_enum_count
    }
}
