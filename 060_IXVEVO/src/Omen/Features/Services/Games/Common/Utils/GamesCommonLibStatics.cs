/*
 * Shared names for the MyGames module, tags that begin with " - ", and the app placeholder image
 * path.
 */
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Games.Common.Utils
{
    public static class GamesCommonLibStatics
    {
        public static readonly string MyGames = "MyGames";
        public static readonly string MyGamesModule = "MyGames";
        public static readonly string LaunchGame = "LaunchGame";
        public static readonly string GamesAdded = "GamesAdded";
        public static readonly string GFNGameTag = " - GFN ";

        public static string GooglePlayGamesGameTag => " - GPG";

        /// <summary>
        /// Resolved once when the class is first used; it is null if no WPF Application exists at
        /// that moment, and FindResource throws if the AppPlaceholder resource is missing.
        /// </summary>
        public static string AppPlaceholderImagePath { get; } = Application.Current?.FindResource("AppPlaceholder").ToString();
    }
}
