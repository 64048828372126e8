/*
 * Report-rate choices, numbered 0 to 3 in ascending hertz.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModule.Enums
{
    public enum PollingRate
    {
        Rate_125,
        Rate_250,
        Rate_500,
        Rate_1000
    }
}
