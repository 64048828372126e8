namespace IXVEVO.Omen.Core.Model.AppIndexer.Models
{
    /// <summary>
    /// Store or launcher an app comes from; none marks start-menu and shortcut entries.
    /// </summary>
    public enum Platform
    {
        none,
        android,
        battlenet,
        ea,
        epic,
        googleplaygames,
        legacygames,
        netease,
        origin,
        riot,
        rockstar,
        steam,
        uplay,
        utomik,
        wegame,
        wildtangent,
        uwp,
        custom,
        geforcenow,
        amazongames,
        OTHERS,
        STAR_WARS_THE_OLD_REPUBLIC_PREVIEW_TEST_MODE,
        // Games installed through the OMEN games store; they keep their config under the install folder (087).
        OmenGames,
        // Xbox app, Game Pass and Xbox Cloud Gaming titles, named by 034's game details popup; numbers follow on.
        Xbox,
        XboxPass,
        XboxCloudGaming
    }
}
