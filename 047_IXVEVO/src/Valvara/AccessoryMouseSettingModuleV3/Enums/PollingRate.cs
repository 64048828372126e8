/*
 * Polling rate choices in ascending order, valued 0 through 3 by position.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.Enums
{
    /** UImapping enum **/
    public enum PollingRate
    {
        Rate_125,
        Rate_250,
        Rate_500,
        Rate_1000
    }
}
