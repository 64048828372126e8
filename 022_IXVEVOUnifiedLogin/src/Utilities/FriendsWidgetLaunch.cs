/*
 * Opens the friends view through a custom URI protocol, but only when the friends toggle is on and
 * the user is logged in; otherwise it just logs entry and exit.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Windows.System;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.Utilities
{
    internal class FriendsWidgetLaunch
    {
        private FriendsWidgetLaunch()
        {
        }
        public static void ShowFriendsWidgetHandler()
        {
            var store = new CommonStore();
            Log.Info("--> ShowFriendsWidgetHandler");
            if (store.IsFriendsToggleEnabled)
            {
                var appSettings = new AppSettingsHelper();
                if (appSettings.GetLoginStatus())
                {
                    Log.Info("ShowFriendsWidgetHandler: launch OGH with friends protocol");
                    // The returned launch operation is not awaited, so the handler returns before
                    // the protocol target has started.
                    Launcher.LaunchUriAsync(new Uri("omencommandcenter://friends"));
                }
            }
            Log.Info("<-- ShowFriendsWidgetHandler");
        }
    }
}
