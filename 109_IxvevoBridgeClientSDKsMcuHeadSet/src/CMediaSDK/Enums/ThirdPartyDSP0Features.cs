/*
 * Single-bit flags from 0x1 to 0x200 (bits 0 to 9) for third-party DSP features; several can be
 * OR-ed together and each tested with bitwise AND.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum ThirdPartyDSP0Features
    {
        DOLBY_DIGITAL_LIVE = 0x00000001,
        DOLBY_VIRTUAL_SPEAKER = 0x00000002,
        DOLBY_HEADPHONE = 0x00000004,
        DOLBY_PROLOGIC_IIX = 0x00000008,
        DOLBY_DMS = 0x00000010,
        DOLBY_PCEEV4 = 0x00000020,
        DTS_CONNECT = 0x00000040,
        DTS_ULTRAPC_II = 0x00000080,
        CORSAIR_CUSTOM = 0x00000100,
        AVOLUTE_SONICMAPPER = 0x00000200,
    }
}
