/*
 * Flag sets for Windows SetupAPI calls. DIGCF filters device enumeration and SPINT reports a
 * device interface's state. The [Flags] attribute marks values meant to be combined with bitwise
 * OR.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK
{
    [Flags]
    public enum DIGCF
    {
        DIGCF_None = 0x00000000,
        DIGCF_Default = 0x00000001,
        DIGCF_Present = 0x00000002,
        DIGCF_AllClasses = 0x00000004,
        DIGCF_Profile = 0x00000008,
        DIGCF_DeviceInterface = 0x00000010,
    }

    [Flags]
    public enum SPINT
    {
        None = 0x00000000,
        Active = 0x00000001,
        Default = 0x00000002,
        Removed = 0x00000004,
    }
}
