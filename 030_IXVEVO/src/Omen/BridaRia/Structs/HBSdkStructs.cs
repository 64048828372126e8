using System.Runtime.InteropServices;

namespace IXVEVO.Omen.BridaRia.Structs
{
    /// <summary>
    /// Which edges of this screen lead to the other PC's screen (HB_CONFIG_STRU, GLGetBoundary).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MonitorBoundary
    {
        public byte _left;
        public byte _right;
        public byte _top;
        public byte _bottom;
    }

    /// <summary>
    /// File copy setting of the bridge (HB_CONFIG_STRU).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FileCopy
    {
        public bool _enable;
    }

    /// <summary>
    /// Display scale of this PC and of the other PC, as the bridge reports it (GLGetScaleInfo).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SCALE_STATE_INFO
    {
        public int _localScale;
        public int _remoteScale;
    }
}
