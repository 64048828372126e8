/*
 * Declares one call that launches a foreground process for an AutoLaunchEnum mode and returns a
 * bool.
 */
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Utilities
{
    public interface IForegroundProcessLauncher
    {
        bool LaunchForegroundProcess(AutoLaunchEnum launchMode);
    }
}
