/*
 * Reads and writes per-application release-notes state as registry values under
 * ReleaseNotesConstants.OMEN_RELEASE_NOTES_KEY. Each value is named by a fixed prefix plus the app
 * name given at construction. Every method catches any exception, writes it to the console and
 * returns a fallback instead of throwing.
 */
namespace IXVEVO.Omen.ReleaseNotes.Utilities
{
    using IXVEVO.Omen.ReleaseNotes.Constants;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Win32;
    using Constants = Constants.ReleaseNotesConstants;

    [ExcludeFromCodeCoverage]
    internal class RegistryHandler : IRegistryHandler
    {
        private readonly string _appName;

        private const string DEFAULT_VERSION_VALUE = "1.0.0";
        private const string LAST_SEEN_VERSION_FOR = "LastSeenVersionFor";
        private const string OPT_OUT_SHOW_MODAL = "OptOutShowModal";
        internal RegistryHandler(string appName)
        {
            _appName = appName;
        }
        public string GetLastSeenVersionForApp()
        {
            try
            {
                // With appName "Hub" the value read is LastSeenVersionForHub. A missing value
                // under an existing key returns string.Empty, a missing key returns null, and a
                // thrown failure returns 1.0.0.
                return (string)Registry.GetValue(Constants.OMEN_RELEASE_NOTES_KEY, LAST_SEEN_VERSION_FOR + _appName, string.Empty);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return DEFAULT_VERSION_VALUE;
            }
        }

        public bool SetLastSeenVersionForApp(string newVersion)
        {
            try
            {
                Registry.SetValue(Constants.OMEN_RELEASE_NOTES_KEY, LAST_SEEN_VERSION_FOR + _appName, newVersion);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        public bool GetDialogOptIn()
        {
            try
            {
                // Opted in means the stored value is 0 or absent. A non-integer value, or a
                // missing key (GetValue returns null), makes the unboxing throw, which also yields
                // true.
                return (int)Registry.GetValue(Constants.OMEN_RELEASE_NOTES_KEY, OPT_OUT_SHOW_MODAL + _appName, 0) == 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return true;
            }
        }

        public bool SetDialogOptIn(int value)
        {
            try
            {
                // Any nonzero value written here makes GetDialogOptIn report opted out.
                Registry.SetValue(Constants.OMEN_RELEASE_NOTES_KEY, OPT_OUT_SHOW_MODAL + _appName, value);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }
    }
}
