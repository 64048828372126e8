/*
 * Kinds of monitor DPI values; the default is the effective DPI.
 */
namespace IXVEVO.Omen.Shared.UI.WinSdk
{
    public enum MonitorDpiType
    {
        MDT_Effective_DPI = 0,
        MDT_Angular_DPI = 1,
        MDT_Raw_DPI = 2,
        MDT_Default = MDT_Effective_DPI,
    }
}
