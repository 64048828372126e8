namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.Enums
{
    /// <summary>
    /// The service-local result numbers of the Realtek networking service, before ErrorParser
    /// turns them into service application codes.
    /// </summary>
    internal static class HpResultCodes
    {
        public const int HpHsaSuccess = 0;
        public const int InternalError = 1;
        public const int FunctionNotFoundError = 2;
        public const int FunctionInitialRTKSDKFail = 3;
        public const int FunctionRequestInputFail = 4;
        public const int FunctionRequestInvalidAppindex = 5;
    }
}
