/*
 * Temperature unit choice; F comes first, so the default value 0 means Fahrenheit.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    public enum TemperatureUnit
    {
        F,
        C
    }
}
