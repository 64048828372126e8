/*
 * Wraps one lazily created release-notes instance for the production environment and shows its
 * dialog either on demand or through the version check. Before the version check, it writes the
 * application assembly's version as the last-seen version in the registry when none is recorded.
 */
using System;
using System.Windows;
using IXVEVO.Omen.ReleaseNotes;
using IXVEVO.Omen.ReleaseNotes.Constants;
using IXVEVO.Omen.ReleaseNotes.Enums;

namespace IXVEVO.Omen.Core.Utilities
{
    public static class ReleaseNotesUtils
    {
        /// <summary>
        /// Construction waits until first use, and every caller then shares the one instance;
        /// Lazy's default mode is thread-safe.
        /// </summary>
        private static readonly Lazy<ReleaseNotes.ReleaseNotes> _releaseNotes =
                new Lazy<ReleaseNotes.ReleaseNotes>(() => new ReleaseNotes.ReleaseNotes(ReleaseNotesEnvironment.Production, "OGH"));

        public static void ShowReleaseNotes(string callingSource = "")
        {
            _releaseNotes.Value.ShowReleaseNotesDialog(callingSource);
        }
        public static ReleaseNoteActions ShowReleaseNotesIfNecessary(string version, string callingSource)
        {
            // Runs first, so a missing last-seen value is filled in before
            // ShowReleaseNotesIfNeeded is called.
            InjectReleaseNotesKeyIfMissing();
            return _releaseNotes.Value.ShowReleaseNotesIfNeeded(version, callingSource);
        }

        private static void InjectReleaseNotesKeyIfMissing()
        {
            if (_releaseNotes.Value.RegistryHandler.GetLastSeenVersionForApp() == null)
            {
                // Seeds from the WPF resource assembly's version, not the package version.
                _releaseNotes.Value.RegistryHandler.SetLastSeenVersionForApp(Application.ResourceAssembly.GetName().Version.ToString());
            }
        }
    }
}
