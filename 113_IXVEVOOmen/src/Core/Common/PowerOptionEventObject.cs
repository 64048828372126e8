namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Value type, so changing a copy's properties leaves the original unchanged.
    /// </summary>
    public struct PowerOptionEventObject
    {
        public MsgPayload Payload { get; set; }
        public int DeviceEnum { get; set; }
        public bool IsPowerMonitorOn { get; set; }
        public bool IsKeyboardMouseTimerStart { get; set; }
    }
}
