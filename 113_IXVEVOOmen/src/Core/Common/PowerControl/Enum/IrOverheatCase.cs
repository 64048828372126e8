/*
 * Cases of IR overheat handling: thresholds that lower PL1 or GPS, and release thresholds that
 * raise them again.
 */
namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    public enum IrOverheatCase
    {
        IrOverheatThresholdDecreasePl1,
        IrGpsThresholdDecreaseGps,
        IrPl1ThresholdDecreasePl1,
        IrReleaseThresholdIncreasePl1,
        IrReleaseThresholdIncreaseGps
    }
}
