/*
 * Two setting kinds with fixed values: ShowOnce as 0, ShowWhile as 1.
 */
namespace IXVEVO.Omen.LCDDisplayModule.Enums
{
    public enum SettingType
    {
        ShowOnce = 0,
        ShowWhile = 1
    }
}
