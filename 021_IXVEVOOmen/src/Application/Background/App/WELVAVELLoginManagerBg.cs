using System;

namespace IXVEVO.Omen.Application.Background.App
{
    /// <summary>
    /// Sign-in state of the WELVAVEL account as seen by the background host (stand-in for the
    /// sign-in service): subscribers hear of a login and of a logout.
    /// </summary>
    internal static class WELVAVELLoginManagerBg
    {
        public static event EventHandler UserLoggedIn;

        public static event EventHandler UserLoggedOut;
    }
}
