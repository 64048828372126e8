/*
 * Builds a whitelist of game process names for the optimizer and forwards optimizer toasts to the
 * core toast routine. GetWhiteList walks a list of App entries. It collects the lower-cased
 * GameProcessName values and the cleaned, comma-separated ProcessNameToTrack entries, leaving out
 * tracked names found on ProcessNameBlacklist. It drops duplicates and logs each step as well as
 * the final list. SendToast only maps its arguments onto the core method. The class has only
 * static members and a private constructor, so it is never instantiated from outside.
 */
namespace IXVEVO.Omen.SystemOptimizer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Features.Services.Games.Common.GameList;
    using Microsoft.Toolkit.Uwp.Notifications;
    using IXVEVO.Omen.Features.Services.Notifications.Common;
    using IXVEVO.Omen.Core.Common.Enums;
    using Windows.Foundation;
    using Windows.UI.Notifications;

    /// <summary>
    /// Utility class
    /// </summary>
    public class Utility
    {
        #region Private Constructor

        /// <summary>
        /// private constructor
        /// </summary>
        private Utility()
        {           
        }

        #endregion Private Constructor

        /// <summary>
        /// Always returns a new list and never null. A null apps argument yields an empty list,
        /// because _games stays the empty list created below.
        /// </summary>
        public static List<string> GetWhiteList(List<App> apps)
        {
            List<string> ProcessNames = new List<string>();           
            List<App> _games = new List<App>();
            try
            {
                if (apps != null)
                {
                    // The caller's list is used directly, not copied, and it is only read here.
                    _games = apps;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"OPTIMIZER, GetWhiteList Exception : " + ex.ToString());
            }
            OMENEventSource.Log.Info($"OPTIMIZER, GetWhiteList Apps count : {_games.Count}");
            foreach (var app in _games)
            {
                string gameAppProcessName = string.Empty;

                //clean game process names
                if (!string.IsNullOrEmpty(app.GameProcessName))
                {
                    // GameProcessName is only lower-cased. Unlike tracked names, it keeps any .exe
                    // suffix or surrounding spaces and is not checked against the blacklist. The
                    // log line below runs even when the name was already present.
                    gameAppProcessName = app.GameProcessName.ToLowerInvariant();
                    // The lookup is linear and case-sensitive, which works because every stored
                    // name is lower-cased first.
                    if (!ProcessNames.Contains(gameAppProcessName))
                    {
                        ProcessNames.Add(gameAppProcessName);
                    }
                    OMENEventSource.Log.Info("OPTIMIZER, GetWhiteList Add GameProcessName " + gameAppProcessName);
                }

                //clean tracked process names
                if (!string.IsNullOrEmpty(app.ProcessNameToTrack))
                {
                    // Example: " Game.EXE , launcher.exe,," splits into four pieces, giving
                    // "game", "launcher" and two empty strings that the check below skips.
                    foreach (var processname in app.ProcessNameToTrack.Split(','))
                    {
                        // Surrounding whitespace is trimmed from the name; every
                        // ".exe" occurrence is removed, not just a trailing one.
                        gameAppProcessName = processname.ToLower().Replace(".exe", "").Trim();
                        if (!string.IsNullOrEmpty(gameAppProcessName))
                        {
                            // The name is compared only after cleaning, so the blacklist lookup
                            // sees the lower-case name without ".exe". A blacklisted piece is
                            // skipped without affecting the other pieces.
                            if (ProcessNameBlacklist.Names.Contains(gameAppProcessName))
                            {
                                OMENEventSource.Log.Info("OPTIMIZER, GetWhiteList Blacklisted ProcessNameToTrack " + gameAppProcessName);
                                continue;
                            }
                            if (!ProcessNames.Contains(gameAppProcessName))
                            {
                                ProcessNames.Add(gameAppProcessName);
                                OMENEventSource.Log.Info("OPTIMIZER, GetWhiteList Add ProcessNameToTrack " + gameAppProcessName);
                            }
                        }
                    }
                }
            }

            // Builds one log entry with each name on its own line, prefixed by "| ". It is used
            // for logging only and leaves the returned list unchanged.
            StringBuilder list = new StringBuilder();
            foreach(var processName in ProcessNames) 
            {
                list.AppendLine("| " + processName);
            }
            OMENEventSource.Log.Info("OPTIMIZER, GetWhiteList == " + list.ToString());
            return ProcessNames;
        }

        /// <summary>
        /// Shows an optimizer toast. definedAudio is the toast tag (Default unless given);
        /// notificationid and toastGroup replace the tag and group so a later toast of the same
        /// id replaces the earlier one; callback runs when the user activates the toast.
        /// </summary>
        public static void SendToast(string title, string content1, string content2 = null, string imagePath = null,
            ToastTag definedAudio = ToastTag.Default, TypedEventHandler<ToastNotification, object> callback = null,
            ToastButton[] toastButtons = null, ToastScenario toastScenario = ToastScenario.Default,
            string notificationid = null, string toastGroup = null)
        {
            // Arguments pass through in order, except for the fixed true in sixth position and the
            // named mappings of callback, notificationid and toastGroup. Nothing is returned or
            // awaited here.
            IXVEVO.Omen.Core.Common.Utilities.Utility.SendToast(title, content1, content2, imagePath, definedAudio, true,
                toastButtons, toastScenario, toastActivatedCallback: callback, toastTag: notificationid, toastGroup: toastGroup);
        }
    }
}
