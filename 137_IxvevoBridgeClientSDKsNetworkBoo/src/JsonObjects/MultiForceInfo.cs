/*
 * Holds four int fields, IsSupport, DF_High, DF_Medium and DF_Low, as one value-type record.
 */
namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    public struct MultiForceInfo
    {
        public int IsSupport { get; set; }
        public int DF_High { get; set; }
        public int DF_Medium { get; set; }
        public int DF_Low { get; set; }
    }
}
