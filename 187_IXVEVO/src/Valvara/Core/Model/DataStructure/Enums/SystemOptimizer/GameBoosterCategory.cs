/*
 * Four booster categories numbered 0 to 3 in the listed order.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer
{
    public enum GameBoosterCategory
    {
        SYSTEM,
        PROCESSES,
        BASIC_WINDOWS_SERVICES,
        ADVANCED_SERVICES
    }
}
