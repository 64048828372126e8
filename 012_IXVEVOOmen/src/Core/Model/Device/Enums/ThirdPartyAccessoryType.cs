/*
 * Third-party mice as enum values; with no explicit numbers, each member's value is its position,
 * starting at zero.
 */
namespace IXVEVO.Omen.Core.Model.Device.Enums
{
    /// <summary>
    /// Enumeration of third-party supported devices enum.
    /// </summary>
    public enum ThirdPartyAccessoryType
    {
        Mouse_DeathAdderElite,
        Mouse_DeathAdderV2,
        Mouse_MambaElite,
        Mouse_NagaTrinity,
        Mouse_BasiliskUltimateWire,
        Mouse_BasiliskUltimateWireless,
        Mouse_G203,
        Mouse_G403,
        Mouse_G502
    }
}
