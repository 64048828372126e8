namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum TimerAction
    {
        /// <summary>
        /// Numbered 0–4 by order.
        /// </summary>
        Start,
        Pause,
        Reset,
        AddPeriod,
        SubtractPeriod
    }
}
