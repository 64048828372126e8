/*
 * Holds a process-wide flag for whether the left menu is shown; it starts as visible.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    public static class MainWindowStatics
    {
        public static bool IsLeftMenuVisible { get; set; } = true;
    }
}
