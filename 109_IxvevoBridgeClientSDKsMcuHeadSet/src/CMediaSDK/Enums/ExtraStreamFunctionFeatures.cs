/*
 * Single-bit flags for extra stream functions, using bits 0 to 6, which can be combined into one
 * mask.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum ExtraStreamFunctionFeatures
    {
        XEAR_3D_EX = 0x00000001,
        ASIO_2_2 = 0x00000002,
        SOUNDRADAR = 0x00000004,
        XEAR_3D_GX_20 = 0x00000008,
        PREVIEW = 0x00000010,
        MIX_WITH_WAVE = 0x00000020,
        XEAR_GF_SURROUND = 0x00000040,
    }
}
