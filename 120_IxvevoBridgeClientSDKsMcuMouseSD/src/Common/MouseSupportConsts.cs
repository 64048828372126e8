/*
 * Identifiers for the supported accessory: USB vendor ID, product ID and a comparison string.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common
{
    public static class MouseSupportConsts
    {
        public const int AccessaryMelrodex_Vid = 0x03F0;
        public const int AccessaryMelrodex_Pid = 0x2041;
        public const string AccessoryMelrodex_CompareString = "mi_02";
    }
}
