/*
 * Carries the int ONnOFF value and three int adapter indices for the High, Medium and Low slots,
 * as one value-type request.
 */
namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    public struct SetMultiForceRequest
    {
        public int ONnOFF { get; set; }
        public int AdaIndex_High { get; set; }
        public int AdaIndex_Medium { get; set; }
        public int AdaIndex_Low { get; set; }
    }
}
