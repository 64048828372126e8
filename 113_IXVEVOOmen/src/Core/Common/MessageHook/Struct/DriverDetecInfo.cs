namespace IXVEVO.Omen.Core.Common.MessageHook.Struct
{
    /// <summary>
    /// Payload of DriverDetectEvent: who sent it (0 = the driver check thread) and whether that
    /// thread is still running.
    /// </summary>
    public class DriverDetecInfo
    {
        public int EventSender { get; set; }
        public bool IsDriverDetectThreadRuning { get; set; }
    }
}
