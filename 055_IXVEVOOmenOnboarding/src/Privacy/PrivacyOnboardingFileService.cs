using IXVEVO.Omen.Onboarding.AgeGate;
using IXVEVO.Omen.Onboarding.Privacy.Data;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using System;
using System.IO.Abstractions;
using System.Threading.Tasks;
using Enumerations = IXVEVO.Omen.Onboarding.Privacy.Enums;

namespace IXVEVO.Omen.Onboarding.Privacy
{
    /// <summary>
    /// Provides methods to read and write Privacy Onboarding Data.
    /// </summary>
    public static class PrivacyOnboardingFileService
    {
        /// <summary>
        /// Specifies a Privacy Onboarding FileInfo to use.
        /// </summary>
        public static IPrivacyOnboardingFileInfo PrivacyOnboardingFileInfo { get; set; }

        /// <summary>
        /// Specifies an AgeGate FileManager to use.
        /// </summary>
        public static IAgeGateFileManager AgeGateFileManager
        {
            // The handler is created on first access, so reading or setting this forces it into
            // existence using whatever PrivacyOnboardingFileInfo is set at that moment.
            get { return PrivacyOnboardingFileServiceHandler.AgeGateFileManager; }
            set { PrivacyOnboardingFileServiceHandler.AgeGateFileManager = value; }
        }

        /// <summary>
        /// When true, reads return an empty model instead of the saved selections; saving clears
        /// it.
        /// </summary>
        internal static bool ShouldMakeNewSelections { get; set; }
        private static PrivacyOnboardingFileServiceHandler PrivacyOnboardingFileServiceHandler
        {
            get
            {
                // Double-checked lazy creation: the outer check skips the lock once the handler
                // has its age gate manager, the inner ones stop two threads that both saw it
                // missing from creating two handlers, and a thread never gets a handler whose age
                // gate manager is still being made or failed to be made.
                if (s_privacyOnboardingFileServiceHandler?.AgeGateFileManager == null)
                {
                    lock (s_privacyOnboardingFileServiceHandlerLock)
                    {
                        if (s_privacyOnboardingFileServiceHandler == null)
                        {
                            // PrivacyOnboardingFileInfo must be set before the first use of this
                            // handler; a value set later is never picked up by the handler.
                            s_privacyOnboardingFileServiceHandler = new PrivacyOnboardingFileServiceHandler(new FileSystem())
                            {
                                PrivacyOnboardingFileInfo = PrivacyOnboardingFileInfo
                                     ?? s_lazyWindowsStoragePrivacyOnboardingFileInfo.Value,
                            };
                        }
                        // Assigned after the field is set because the age gate factory reads
                        // s_privacyOnboardingFileServiceHandler.PrivacyOnboardingFileInfo and
                        // would see null inside the initializer; a failed factory is tried again
                        // on the next use.
                        if (s_privacyOnboardingFileServiceHandler.AgeGateFileManager == null)
                        {
                            s_privacyOnboardingFileServiceHandler.AgeGateFileManager = s_lazyAgeGateFileManager.Value;
                        }
                    }
                }

                return s_privacyOnboardingFileServiceHandler;
            }
        }

        /// <summary>
        /// Returns the Privacy Onboarding Model.<br/>
        /// An empty PrivacyOnboardingModel will be returned if any of the following is true:<br/>
        ///     The Privacy Onboarding Model is not available<br/>
        ///     Unable to acquire lock on Privacy Onboarding File
        /// </summary>
        public static PrivacyOnboardingModel GetPrivacyOnboarding(string countryCode, int millisecondsTimeout = -1)
        {
            // When the lock cannot be taken within the timeout, the file is not read and an empty
            // model is returned, so callers cannot tell a busy file from an absent one.
            if (LockPrivacyOnboardingFile(millisecondsTimeout))
            {
                try
                {
                    PrivacyOnboardingModel toReturn = GetPrivacyOnboardingInternal(countryCode);

                    return toReturn;
                }
                finally
                {
                    // In a finally block, so an exception while reading does not leave the file
                    // locked.
                    UnlockPrivacyOnboardingFile();
                }
            }

            return new PrivacyOnboardingModel();
        }

        /// <summary>
        /// Returns a new PrivacyOnboardingModel with no selections or the current selections based on execution context.
        /// </summary>
        public static PrivacyOnboardingModel CreateNewOnboardingSelections(string countryCode)
        {
            // Without the flag this takes the lock with an infinite timeout and returns the saved
            // selections.
            if (!ShouldMakeNewSelections)
            {
                return GetPrivacyOnboarding(countryCode);
            }

            var toReturn = new PrivacyOnboardingModel();
            return toReturn;
        }

        /// <summary>
        /// Returns the Privacy Onboarding Configuration Options.<br/>
        /// An empty PrivacyOnboardingConfigurationOptionModel[] will be returned if any of the following is true:<br/>
        ///     The Privacy Onboarding Model is not available<br/>
        ///     The Privacy Onboarding Model does not contain any options<br/>
        ///     Unable to acquire lock on Privacy Onboarding File
        /// </summary>
        public static PrivacyOnboardingConfigurationOptionModel[] GetPrivacyOnboardingConfigurationOptions(string countryCode, int millisecondsTimeout = -1)
        {
            var toReturn = GetPrivacyOnboarding(countryCode, millisecondsTimeout).ConfigurationOptions;

            return toReturn;
        }

        /// <summary>
        /// Returns a Task that represents the Privacy Onboarding Configuration Options.<br/>
        /// An empty PrivacyOnboardingConfigurationOptionModel[] will be returned if any of the following is true:<br/>
        ///     The Privacy Onboarding Model is not available<br/>
        ///     The Privacy Onboarding Model does not contain any options<br/>
        ///     Unable to acquire lock on Privacy Onboarding File
        /// </summary>
        public static async Task<PrivacyOnboardingConfigurationOptionModel[]> GetPrivacyOnboardingConfigurationOptionsAsync(string countryCode, int millisecondsTimeout = -1)
        {
            var toReturn = (await GetPrivacyOnboardingAsync(countryCode, millisecondsTimeout)).ConfigurationOptions;

            return toReturn;
        }

        /// <summary>
        /// Returns the Privacy Onboarding Model Task.<br/>
        /// An empty PrivacyOnboardingModel Task will be resolved if any of the following is true:<br/>
        ///     The Privacy Onboarding Model Task is not available<br/>
        ///     Unable to acquire lock on Privacy Onboarding File
        /// </summary>
        public static Task<PrivacyOnboardingModel> GetPrivacyOnboardingAsync(string countryCode, int millisecondsTimeout = -1)
        {
            // The lock is released as soon as the task is started, not when it completes, so the
            // read may still be running after unlocking.
            if (!LockPrivacyOnboardingFile(millisecondsTimeout))
            {
                return Task.FromResult(new PrivacyOnboardingModel());
            }

            try
            {
                var toReturn = GetPrivacyOnboardingInternalAsync(countryCode);

                return toReturn;
            }
            finally
            {
                UnlockPrivacyOnboardingFile();
            }
        }

        internal static PrivacyOnboardingModel GetPrivacyOnboardingInternal(string countryCode)
        {
            // Unlike the async path, this honours ShouldMakeNewSelections.
            if (!ShouldMakeNewSelections)
            {
                return PrivacyOnboardingFileServiceHandler.GetPrivacyOnboarding(countryCode);
            }

            var toReturn = new PrivacyOnboardingModel();
            return toReturn;
        }

        internal static Task<PrivacyOnboardingModel> GetPrivacyOnboardingInternalAsync(string countryCode)
        {
            return PrivacyOnboardingFileServiceHandler.GetPrivacyOnboardingAsync(countryCode);
        }

        internal static bool LockPrivacyOnboardingFile(int millisecondsTimeout = -1)
        {
            bool isLocked = PrivacyOnboardingFileServiceHandler.LockPrivacyOnboardingFile(millisecondsTimeout);
            return isLocked;
        }

        internal static void SavePrivacyConfiguration(PrivacyOnboardingModel privacyOnboardingModel, Enumerations.OnboardingButtonType onboardingButtonType, Enumerations.UserEventSource userEventSource)
        {
            // Cleared before saving so later reads return the stored selections.
            ShouldMakeNewSelections = false;
            PrivacyOnboardingFileServiceHandler.SavePrivacyConfiguration(privacyOnboardingModel, onboardingButtonType, userEventSource);
        }

        internal static void UnlockPrivacyOnboardingFile()
        {
            PrivacyOnboardingFileServiceHandler.UnlockPrivacyOnboardingFile();
        }

        private static PrivacyOnboardingFileServiceHandler s_privacyOnboardingFileServiceHandler;

        private static readonly Lazy<WindowsStoragePrivacyOnboardingFileInfo> s_lazyWindowsStoragePrivacyOnboardingFileInfo
            = new Lazy<WindowsStoragePrivacyOnboardingFileInfo>(() => { return new WindowsStoragePrivacyOnboardingFileInfo(); } );

        private static readonly Lazy<IAgeGateFileManager> s_lazyAgeGateFileManager =
            new Lazy<IAgeGateFileManager>(
                () =>
                {
                    // Runs the async factory on a pool thread and blocks on it, so the awaited
                    // continuations do not need the calling thread.
                    return Task.Run(() => {

                        // The shared age gate file sits in the same directory as the privacy file.
                        IAgeGateFileManager fileManager = IXVEVO.Omen.Onboarding.AgeGate.AgeGateFileManager.Create(
                            string.Empty, string.Empty, _ => { }
                            , s_privacyOnboardingFileServiceHandler.PrivacyOnboardingFileInfo.DirectoryPath, "sharedagegate.json").GetAwaiter().GetResult();

                        return fileManager;
                    }).GetAwaiter().GetResult();
                },
                // A factory that throws is not cached, so the next use tries again.
                System.Threading.LazyThreadSafetyMode.PublicationOnly
            );

        #region Locks
        private static readonly object s_privacyOnboardingFileServiceHandlerLock = new object();
        #endregion Locks
    }
}
