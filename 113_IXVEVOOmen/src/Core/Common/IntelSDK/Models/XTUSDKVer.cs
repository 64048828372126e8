/*
 * Known XTU SDK versions, with Other first as the default value 0.
 */
namespace IXVEVO.Omen.Core.Common.IntelSDK.Models
{
    public enum XTUSDKVer
    {
        Other,
        V711,
        V712,
        V713,
        v3_0_0,
        v3_1_0
    }
}
