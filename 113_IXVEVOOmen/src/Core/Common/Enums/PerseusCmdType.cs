namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// Function types of the PerseusRevMsg the Prime bar (019) sends to the overlay pipes when it opens the overlay.
    /// FuncTypeShow is the overlay selector's launch message (1, as the selector reads it). The system vitals
    /// settings follow the selector's own types (1 launch, 2 click, 4 background click, 5 unlock, 999 terminate);
    /// their numbers are not fixed by any receiver in the tree.
    /// </summary>
    public enum PerseusCmdType
    {
        FuncTypeShow = 1,
        SetSysTemperatureUnit = 6,
        SetSysFormFactor,
        SetSysCpuTemp,
        SetSysCpuThreadTemp,
    }
}
