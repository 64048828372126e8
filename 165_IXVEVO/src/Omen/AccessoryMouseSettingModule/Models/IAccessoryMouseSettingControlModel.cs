/*
 * Describes a mouse settings model with four read-only current values and a matching setter for
 * each that writes one value to the hardware and returns a bool result, plus calls to restore
 * defaults and reload settings, which also return bool.
 */
using IXVEVO.Omen.AccessoryMouseSettingModule.Enums;

namespace IXVEVO.Omen.AccessoryMouseSettingModule.Models
{
    public interface IAccessoryMouseSettingControlModel
    {
        SensitivityDPI Sentivity { get; }

        PollingRate PollingRate { get; }

        LiftoffDistance LiftoffDistance { get; }

        DpiIndicator DpiIndicator { get; }

        bool SetSensitivityToHW(SensitivityDPI sensitivity);
        bool SetPollingRateToHW(PollingRate rate);
        bool SetLiftoffDistanceToHW(LiftoffDistance distance);
        bool SetDpiIndicatorToHW(DpiIndicator indicator);

        bool RestoreToDefault();

        bool ReloadMouseSetting();
    }
}
