/*
 * View layouts numbered in order from FullScreen at 0; the bridge modes follow on, so PIP is 16
 * and PBP_DUAL_WIDE 20. No value is set explicitly, so inserting a member shifts every value after
 * it.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum ViewingModeTypes
    {
        FullScreen,
        PBP_Half,
        PBP_AQuarter,
        PBP_ThreeQuarters,
        PIP_TopLeft,
        PIP_BottomLeft,
        PIP_TopRight,
        PIP_BottomRight,
        Root,
        PIP_PBP_Small,
        PBP_1_1,
        PIP_PBP_Large,
        PIP_PBP_LeftTop,
        PIP_PBP_RightTop,
        PIP_PBP_LeftBottom,
        PIP_PBP_RightBottom,
        // Bridge view modes named by BridaRia (030).
        PIP,
        PBP_NORMAL,
        PBP_DUAL_CENTER,
        PBP_FULL,
        PBP_DUAL_WIDE
    }
}
