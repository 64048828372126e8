/*
 * Surround feature selectors. The enable flag is -1, which keeps it outside the 0-to-2 range of
 * the other settings.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    enum CmediaRegFeature
    {
        Reg_XearSurroundHP_Feature_Enable = -1,
        Reg_XearSurroundHP_Room = 0,
        Reg_XearSurroundHP_Mode = 1,
        Reg_XearSurroundHP_TOP = 2,
    }
}
