/*
 * UI polling rates, ordered lowest to highest and numbered 0 through 3.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Enums
{
    public enum PollingRate
    {
        Rate_125,
        Rate_250,
        Rate_500,
        Rate_1000
    }
}
