/*
 * Analytics names and paths built from one another, such as "/WeGame" and "/GameStore.WeGame";
 * each get rebuilds its string.
 */
namespace IXVEVO.Omen.Features.Services.WeGame.Module.Utilities
{
    public static class WeGameStatics
    {
        public static string WeGame => "WeGame";
        
        public static string GameStoreWeGame => "GameStore";

        public static string WeGameViewName => $"/{WeGame}";

        public static string WeGameViewName2 => $"/{GameStoreWeGame}.{WeGame}";

        public static string WeGameEventHitAction => "Launch";

        public static string WeGameEventLabel => $"NA";
    }
}
