/*
 * Topic string constants that fit the topic argument of GamesPipeClient.SendMessageToBg; several
 * values differ from their field names, for example GAME_LIST_CHANGED holds
 * RefreshGameListChanged, so match on the value, not the name.
 */
namespace IXVEVO.Omen.GamesCommonLib.Pipe;

public static class GamesPipeEventStr
{
    public static readonly string REFRESH_GAME_LIST = "RefreshGameList";
    public static readonly string GAME_LIST_CHANGED = "RefreshGameListChanged";
    public static readonly string APPLIST_UPDATED = "AppListUpdated";
    public static readonly string REWARDS_REPORT = "RewardsReport";
    public static readonly string GAME_TIME_UPDATED = "GamTimeUpdatd";
    public static readonly string UPDATE_APP = "UpdateApp";
    public static readonly string UPDATE_APPS = "UpdateApps";
    public static readonly string ADD_NEW_APP = "AddNewApp";
}
