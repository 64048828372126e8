namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum ViewingModeTypes
    {
        /// <summary>
        /// FullScreen is 0. Each PIP value encodes a corner, but its order differs from
        /// PIPPosition.
        /// </summary>
        FullScreen,
        PBP_Half,
        PBP_AQuarter,
        PBP_ThreeQuarters,
        PIP_TopLeft,
        PIP_BottomLeft,
        PIP_TopRight,
        PIP_BottomRight
    }
}
