/*
 * Holds an App and a process name in get-only properties; the constructor throws
 * ArgumentNullException when either argument is null, so neither property is ever null.
 */
namespace IXVEVO.Omen.GamesCommonLib.Models;

using GamesCommonLib.GameList;

public class BackgroundBoostNotificationEventParameters
{
    public App App { get; }

    public string ProcessName { get; }

    public BackgroundBoostNotificationEventParameters(App app, string processName)
    {
        App = app ?? throw new System.ArgumentNullException(nameof(app));
        ProcessName = processName ?? throw new System.ArgumentNullException(nameof(processName));
    }
}
