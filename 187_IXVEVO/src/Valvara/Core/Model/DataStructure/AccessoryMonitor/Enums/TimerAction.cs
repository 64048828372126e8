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
        SubtractPeriod,
        // Minute actions of the 042 overlay timer; the model writes the minutes through its own
        // timer sub-code, not these values.
        SetMinutes_Preset,
        SetMinutes_Custom,
        Add1Min,
        Add10Min,
        Add60Min
    }
}
