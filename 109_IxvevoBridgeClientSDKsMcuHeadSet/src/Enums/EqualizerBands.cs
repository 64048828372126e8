/*
 * Ten equalizer slider indices, from EQ_Slider1 as 0 to EQ_Slider10 as 9; IVendorHelper takes them
 * to pick a band.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum EqualizerBands
    {
        EQ_Slider1,
        EQ_Slider2,
        EQ_Slider3,
        EQ_Slider4,
        EQ_Slider5,
        EQ_Slider6,
        EQ_Slider7,
        EQ_Slider8,
        EQ_Slider9,
        EQ_Slider10,
    }
}
