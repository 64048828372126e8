/*
 * Marks a value as LONG (0) or FLOAT (1), as stored in CmediaRegisterOperation.ValueType.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum CmediaRegValueType
    {
        ValueType_LONG = 0,
        ValueType_FLOAT = 1,
    }
}
