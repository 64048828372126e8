/*
 * Holds fixed names, paths and labels as static read-only properties. Each getter returns the same
 * literal on every call, and nothing sets them.
 */
namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
public class GameStoreCommonLibStatics
{
    /// <summary>
    /// GameStoreName has no leading slash, while GameStore, the path form, has one.
    /// </summary>
    public static string GameStoreName
    {
        get { return "GameStore"; }
    }
    public static string GameStore
    {
        get { return "/GameStore"; }
    }
    public static string GameStoreScreenView
    {
        get { return "/GameStore.Myapps"; }
    }
    public static string MobileGamePlayTime
    {
        get { return "MobileGamePlayTime"; }
    }
    public static string CloudGamePlayTime
    {
        get { return "CloudGamePlayTime"; }
    }
    public static string GameStoreEventLabel
    {
        get { return "NA"; }
    }
}
