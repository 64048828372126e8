/*
 * Bit flags for Windows SetupAPI device-set queries, combined with OR; for example, Present |
 * DeviceInterface gives 0x12.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK
{
    [Flags]
    public enum DIGCF
    {
        DIGCF_None = 0,
        DIGCF_Default = 0x00000001,
        DIGCF_Present = 0x00000002,
        DIGCF_AllClasses = 0x00000004,
        DIGCF_Profile = 0x00000008,
        DIGCF_DeviceInterface = 0x00000010
    }
}
