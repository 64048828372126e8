/*
 * String keys naming JSON members; they are const so the request types can use them as DataMember
 * attribute arguments, which must be compile-time constants.
 */
namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK
{
    class Constants
    {
        public const string FidJsonName = "fid";
        public const string DeviceIndexJsonName = "deviceIndex";
        public const string VoltageJsonName = "voltage";
        public const string PState = "pState";
        public const string Frequency = "frequency";
    }
}
