/*
 * Declares a launcher that takes an AutoLaunchEnum mode and returns a bool.
 */
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.Application.Background.App.Utilities
{
    public interface IForegroundProcessLauncher
    {
        bool LaunchForegroundProcess(AutoLaunchEnum launchMode);
    }
}
