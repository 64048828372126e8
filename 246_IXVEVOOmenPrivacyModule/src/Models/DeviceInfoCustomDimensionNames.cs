/*
 * Enum members carrying fixed integer values for two device-information custom dimensions.
 */
namespace IXVEVO.Omen.PrivacyModule.Models
{
    public enum DeviceInfoCustomDimensionNames
    {
        BornOnDate = 93,
        CloudID = 94
    }
}
