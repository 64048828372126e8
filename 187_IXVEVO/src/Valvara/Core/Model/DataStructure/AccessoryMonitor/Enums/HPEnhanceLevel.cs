/*
 * Four enhancement levels, from NONE at 0 up to HIGH at 3.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum HPEnhanceLevel
    {
        NONE,
        LOW,
        MEDIUM,
        HIGH
    }
}
