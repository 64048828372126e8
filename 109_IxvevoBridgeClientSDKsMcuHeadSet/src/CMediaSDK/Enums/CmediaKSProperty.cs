/*
 * Property codes for virtual surround queries, numbered 1 to 4, so the default 0 matches no
 * member.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum CmediaKSProperty

    {
        KSPROPERTY_VIRTUALSURROUND_GETGUID = 1,
        KSPROPERTY_VIRTUALSURROUND_GETNUMOFPARAMELEMENT = 2,
        KSPROPERTY_VIRTUALSURROUND_GETPARAMRANGE = 3,
        KSPROPERTY_VIRTUALSURROUND_PARAMSVALUE = 4,
    }
}
