/*
 * Fixed analytics strings for the module; the view name is derived from the module name with a
 * leading slash, giving "/WeGame".
 */
namespace IXVEVO.Omen.WeGame.Utilities
{
    /// <summary>
    /// WeGame static properties.
    /// </summary>
    public static class WeGameStatics
    {
        #region WeGame Analytics Statics

        public static string WeGame => "WeGame";

        public static string WeGameViewName => $"/{WeGame}";

        public static string WeGameEventHitAction => "Launch";

        public static string WeGameEventLabel => "NA";

        #endregion
    }
}
