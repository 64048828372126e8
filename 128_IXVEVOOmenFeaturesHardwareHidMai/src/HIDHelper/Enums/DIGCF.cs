using System;

namespace IXVEVO.Omen.Features.Hardware.HidMailroom.Background.HIDHelper.Enums
{
    /// <summary>
    /// Flags for SetupDiGetClassDevs.
    /// </summary>
    [Flags]
    public enum DIGCF
    {
        DIGCF_DEFAULT = 0x01,
        DIGCF_PRESENT = 0x02,
        DIGCF_ALLCLASSES = 0x04,
        DIGCF_PROFILE = 0x08,
        DIGCF_DEVICEINTERFACE = 0x10,
    }
}
