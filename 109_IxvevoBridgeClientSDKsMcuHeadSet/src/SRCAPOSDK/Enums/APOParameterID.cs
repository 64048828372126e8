/*
 * Parameter ids that start at 0x8000 and count up by one: Bass is 0x8001, Enable_EQ is 0x8005, and
 * EQ_Band1 through EQ_Band10 are 0x8006 to 0x800F.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.Enums
{
    enum APOParameterID
    {
        Global_EQ_settings = 0x8000,
        Bass,
        Treble,
        Dialog,
        Surround,
        Enable_EQ,
        EQ_Band1,
        EQ_Band2,
        EQ_Band3,
        EQ_Band4,
        EQ_Band5,
        EQ_Band6,
        EQ_Band7,
        EQ_Band8,
        EQ_Band9,
        EQ_Band10,
    }
}
