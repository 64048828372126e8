/*
 * Keeps a cached privacy onboarding model that is loaded from a shared file holding hashed JSON,
 * and keeps the cache in step with every writer of that file. PrivacyOnboardingFileInfo must be
 * set before any read, save or lock: it builds the file accessor, a named mutex and a watcher on
 * the file. Saves and the user-id and date-of-birth handlers only write the file. The watcher
 * handler then rereads it, refreshes the cache and raises the configuration-changed event with the
 * reason held in the change-context fields. Background work takes the named mutex, and an underage
 * user has every option forced to No.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Onboarding.AgeGate;
using IXVEVO.Omen.Onboarding.AgeGate.Events;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using IXVEVO.Omen.Onboarding.Privacy.Events;
using IXVEVO.Omen.Onboarding.Utilities;

namespace IXVEVO.Omen.Onboarding.Privacy.Data
{
    internal sealed class PrivacyOnboardingFileServiceHandler : IDisposable
    {
        /// <summary>
        /// Stamped into the model by the synchronous save path.
        /// </summary>
        private static readonly Version s_assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
        private static readonly PrivacyMigrationService s_migrationService = new PrivacyMigrationService();
        /// <summary>
        /// Used to skip synchronous saves whose model matches the cache, so that no write and no
        /// change event happen.
        /// </summary>
        private static readonly PrivacyOnboardingModelEqualityComparer s_privacyOnboardingModelEqualityComparer = new PrivacyOnboardingModelEqualityComparer();
        private readonly IFileSystem _fileSystem;
        private IAgeGateFileManager _ageGateFileManager;
        /// <summary>
        /// These three fields carry the context of a pending write. They are set before the file is
        /// written so that the watcher handler, which runs after the write, can report the cause.
        /// They are reset once the event is raised.
        /// </summary>
        private OnboardingButtonType _configurationChangeButtonType;
        private ConfigurationChangeReason _configurationChangeReason;
        private UserEventSource _configurationChangeUserEventSource;
        private IFileSystemWatcher _fileSystemWatcher;
        private PrivacyOnboardingFile _privacyOnboardingFile;
        private IPrivacyOnboardingFileInfo _privacyOnboardingFileInfo;
        /// <summary>
        /// A named mutex, so any process that opens the same name shares this lock.
        /// </summary>
        private Mutex _privacyOnboardingFileMutex;
        /// <summary>
        /// Guards loading the cache and taking a snapshot of it in the watcher handler.
        /// </summary>
        private readonly object _privacyOnboardingLock = new object();

        /// <summary>
        /// Subscribes to static events, so Dispose must be called to unsubscribe; otherwise the
        /// events keep this instance reachable.
        /// </summary>
        internal PrivacyOnboardingFileServiceHandler(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem), "File System must be provided.");

            AgeGateEvents.UserSetDateOfBirth += OnUserSetDateOfBirth;
            UserSession.UserIdChanged += OnUserIdChanged;
        }

        /// <summary>
        /// Must be set before an underage check runs, because IsUserIdUnderAge dereferences it
        /// without a null test.
        /// </summary>
        internal IAgeGateFileManager AgeGateFileManager
        {
            get => _ageGateFileManager;
            set => _ageGateFileManager = value ?? throw new ArgumentNullException(nameof(value), "Age Gate File Manager must be provided.");
        }

        internal IPrivacyOnboardingFileInfo PrivacyOnboardingFileInfo
        {
            get => _privacyOnboardingFileInfo;
            // Each assignment replaces the file accessor, the mutex and the watcher. The old mutex
            // is disposed first, and the new one is opened unowned, so the setting thread does not
            // hold it.
            set
            {
                value = value ?? throw new ArgumentNullException(nameof(value), "Privacy Onboarding File Information cannot be null.");

                _privacyOnboardingFileInfo = value;
                _privacyOnboardingFile = new PrivacyOnboardingFile(_fileSystem, _privacyOnboardingFileInfo);

                _privacyOnboardingFileMutex?.Dispose();
                _privacyOnboardingFileMutex = new Mutex(false, _privacyOnboardingFileInfo.Mutex);

                // The filter is the exact file name, so only that file raises events. Changed
                // fires for last-write updates, and Created also covers a file that is recreated.
                _fileSystemWatcher = _fileSystem.FileSystemWatcher.New(_privacyOnboardingFileInfo.DirectoryPath, _privacyOnboardingFileInfo.FileName);
                _fileSystemWatcher.EnableRaisingEvents = true;
                _fileSystemWatcher.IncludeSubdirectories = false;
                _fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;

                _fileSystemWatcher.Changed += OnPrivacyOnboardingSharedFileChanged;
                _fileSystemWatcher.Created += OnPrivacyOnboardingSharedFileChanged;
            }
        }

        /// <summary>
        /// Null until the first read. Both the getters and the watcher handler replace it.
        /// </summary>
        private PrivacyOnboardingModel PrivacyOnboardingModel { get; set; }

        public void Dispose()
        {
            UserSession.UserIdChanged -= OnUserIdChanged;
            AgeGateEvents.UserSetDateOfBirth -= OnUserSetDateOfBirth;

            if (_fileSystemWatcher != null)
            {
                _fileSystemWatcher.Changed -= OnPrivacyOnboardingSharedFileChanged;
                _fileSystemWatcher.Created -= OnPrivacyOnboardingSharedFileChanged;
            }

            _fileSystemWatcher?.Dispose();
            _privacyOnboardingFileMutex?.Dispose();
        }

        /// <summary>
        /// Loads with double-checked locking. The outer test avoids the lock once the cache is
        /// filled, and the inner test stops a second waiting thread from reading the file again. A
        /// country code must be exactly two characters: "US" passes, while "USA" and "  " throw.
        /// </summary>
        internal PrivacyOnboardingModel GetPrivacyOnboarding(string countryCode)
        {
            if (string.IsNullOrWhiteSpace(countryCode) || (countryCode.Length != 2))
            {
                throw new ArgumentException("Invalid Country Code", nameof(countryCode));
            }

            if (this.PrivacyOnboardingModel == null || this.PrivacyOnboardingModel.ConfigurationOptions == null || this.PrivacyOnboardingModel.ConfigurationOptions.Length == 0)
            {
                lock (_privacyOnboardingLock)
                {
                    if (this.PrivacyOnboardingModel == null ||
                        this.PrivacyOnboardingModel.ConfigurationOptions == null ||
                        this.PrivacyOnboardingModel.ConfigurationOptions.Length == 0)
                    {
                        Logger.LogInfoInternal("Invalid Privacy Onboarding model - reading from file.");
                        // Read failures are swallowed and give a new model. If its options are
                        // null or empty, the next call reads the file again.
                        PrivacyOnboardingModel privacyOnboarding = TryGetPrivacyOnboardingInternal(countryCode);
                        // This may query the age gate, flip the flag, and force options to No
                        // before the model is cached.
                        if (privacyOnboarding.IsUnderAge)
                        {
                            Logger.LogInfoInternal("User is underage - update configuration.");
                            UpdateUnderAgeUserConfiguration(privacyOnboarding);
                        }

                        this.PrivacyOnboardingModel = privacyOnboarding;
                    }
                }
            }

            // Callers get a deep copy, so changing the result never alters the cache.
            return this.PrivacyOnboardingModel.DeepClone();
        }

        /// <summary>
        /// Does the same work synchronously on the calling thread and returns an already completed
        /// task.
        /// </summary>
        internal Task<PrivacyOnboardingModel> GetPrivacyOnboardingAsync(string countryCode)
        {
            if (string.IsNullOrWhiteSpace(countryCode) || (countryCode.Length != 2))
            {
                throw new ArgumentException("Invalid Country Code", nameof(countryCode));
            }

            if (this.PrivacyOnboardingModel == null || this.PrivacyOnboardingModel.ConfigurationOptions == null || this.PrivacyOnboardingModel.ConfigurationOptions.Length == 0)
            {
                lock (_privacyOnboardingLock)
                {
                    if (this.PrivacyOnboardingModel == null ||
                        this.PrivacyOnboardingModel.ConfigurationOptions == null ||
                        this.PrivacyOnboardingModel.ConfigurationOptions.Length == 0)
                    {
                        Logger.LogInfoInternal("Invalid Privacy Onboarding model - reading from file.");
                        PrivacyOnboardingModel privacyOnboarding = TryGetPrivacyOnboardingInternal(countryCode);
                        if (privacyOnboarding.IsUnderAge)
                        {
                            Logger.LogInfoInternal("User is underage - update configuration.");
                            UpdateUnderAgeUserConfiguration(privacyOnboarding);
                        }

                        this.PrivacyOnboardingModel = privacyOnboarding;
                    }
                }
            }

            return Task.FromResult(this.PrivacyOnboardingModel.DeepClone());
        }

        /// <summary>
        /// The default of -1 waits without limit. It returns false on a timeout or when WaitOne
        /// throws, for example an abandoned mutex left by an ended holder. A true result must be
        /// paired with UnlockPrivacyOnboardingFile on the same thread.
        /// </summary>
        internal bool LockPrivacyOnboardingFile(int millisecondsTimeout = -1)
        {
            try
            {
                Logger.LogInfoInternal($"Locking file Timeout:{millisecondsTimeout}.");
                return _privacyOnboardingFileMutex.WaitOne(millisecondsTimeout);
            }
            catch (Exception exception)
            {
                Logger.LogErrorInternal($"Exception while locking file: {exception}");
                return false;
            }
        }

        /// <summary>
        /// An empty country code reads the file as stored, without migration. Only the options are
        /// replaced before the model is handed to the full save.
        /// </summary>
        internal void SavePrivacyOnboardingConfigurationOptions(PrivacyOnboardingConfigurationOptionModel[] privacyOnboardingConfigurationOptions, OnboardingButtonType onboardingButtonType, UserEventSource userEventSource)
        {
            PrivacyOnboardingModel privacyOnboarding = GetPrivacyOnboardingInternal(string.Empty);
            privacyOnboarding.ConfigurationOptions = privacyOnboardingConfigurationOptions;

            SavePrivacyConfiguration(privacyOnboarding, onboardingButtonType, userEventSource);
        }

        /// <summary>
        /// The cache must already be loaded, because the user id is copied from it below. Each
        /// option must be set to a value other than Unset.
        /// </summary>
        internal void SavePrivacyConfiguration(PrivacyOnboardingModel privacyOnboardingModel, OnboardingButtonType onboardingButtonType, UserEventSource userEventSource)
        {
            if (privacyOnboardingModel.ConfigurationOptions == null || privacyOnboardingModel.ConfigurationOptions.Length == 0)
            {
                throw new ArgumentException("Privacy Onboarding Configuration Options must be provided.");
            }

            foreach (PrivacyOnboardingConfigurationOptionModel configurationOption in privacyOnboardingModel.ConfigurationOptions)
            {
                if (configurationOption.Value == PrivacyOnboardingConfigurationOptionValue.Unset)
                {
                    throw new InvalidOperationException("Privacy Onboarding Configuration Option cannot be unset.");
                }
            }

            privacyOnboardingModel.ModifiedDate = DateTime.Now;
            privacyOnboardingModel.UserId = this.PrivacyOnboardingModel.UserId;
            privacyOnboardingModel.Version = s_assemblyVersion;

            // When the comparer reports the cache as equal, nothing is written, so the watcher
            // raises no event.
            if (s_privacyOnboardingModelEqualityComparer.Equals(this.PrivacyOnboardingModel, privacyOnboardingModel))
            {
                Logger.LogInfoInternal("Privacy Configuration is the same.");
                return;
            }

            Logger.LogInfoInternal("Saving Privacy Configuration.");
            // Returns an empty string if serialization or hashing throws.
            string serializedContent = TryGetHashedContent(privacyOnboardingModel);

            // Set before the write so the watcher handler attributes the change to the user with
            // this button and source.
            _configurationChangeButtonType = onboardingButtonType;
            _configurationChangeUserEventSource = userEventSource;
            _configurationChangeReason = ConfigurationChangeReason.User;

            _privacyOnboardingFile.Write(serializedContent);
        }

        /// <summary>
        /// Validates the options itself, throwing ArgumentNullException for an empty array as well
        /// as a null one. Unlike the synchronous path it does not compare against the cache or
        /// stamp the user id and version, so every call writes.
        /// </summary>
        internal Task SavePrivacyOnboardingConfigurationOptionsAsync(PrivacyOnboardingConfigurationOptionModel[] privacyOnboardingConfigurationOptions, OnboardingButtonType onboardingButtonType, UserEventSource userEventSource)
        {
            if (privacyOnboardingConfigurationOptions == null || privacyOnboardingConfigurationOptions.Length == 0)
            {
                throw new ArgumentNullException(nameof(privacyOnboardingConfigurationOptions), "Privacy Onboarding Configuration Options must be provided.");
            }

            foreach (PrivacyOnboardingConfigurationOptionModel configurationOption in privacyOnboardingConfigurationOptions)
            {
                if (configurationOption.Value == PrivacyOnboardingConfigurationOptionValue.Unset)
                {
                    throw new InvalidOperationException("Privacy Onboarding Configuration Option cannot be unset.");
                }
            }

            Logger.LogInfoInternal("Saving Privacy Configuration.");
            // This changes a copy of the cached model, so cached options are updated only when
            // the watcher rereads the written file.
            PrivacyOnboardingModel privacyOnboarding = this.PrivacyOnboardingModel.DeepClone();
            privacyOnboarding.ConfigurationOptions = privacyOnboardingConfigurationOptions;
            privacyOnboarding.ModifiedDate = DateTime.Now;

            string serializedContent = TryGetHashedContent(privacyOnboarding);

            _configurationChangeButtonType = onboardingButtonType;
            _configurationChangeUserEventSource = userEventSource;
            _configurationChangeReason = ConfigurationChangeReason.User;

            // The returned task completes when the write does. The change event follows later from
            // the watcher.
            return _privacyOnboardingFile.WriteAsync(serializedContent);
        }

        /// <summary>
        /// ReleaseMutex throws when the calling thread does not own the mutex, which happens after
        /// a failed or skipped lock. The exception is only logged, so callers can unlock in a
        /// finally block.
        /// </summary>
        internal void UnlockPrivacyOnboardingFile()
        {
            try
            {
                Logger.LogInfoInternal("Unlocking file.");
                _privacyOnboardingFileMutex.ReleaseMutex();
            }
            catch (Exception exception)
            {
                Logger.LogErrorInternal($"Exception unlocking file: {exception}");
            }
        }

        /// <summary>
        /// Reads the file, unhashes it and deserializes it. Empty content yields a new model. A
        /// blank country code returns the stored model as is; otherwise it is migrated, and a
        /// migrated model with a changed version is written back.
        /// </summary>
        private PrivacyOnboardingModel GetPrivacyOnboardingInternal(string countryCode)
        {
            var privacyOnboarding = new PrivacyOnboardingModel();

            Logger.LogInfoInternal("Reading and decrypting file contents.");
            string serializedContent = Hasher.UnHash(_privacyOnboardingFile.Read());
            if (!string.IsNullOrEmpty(serializedContent))
            {
                Logger.LogInfoInternal("Deserializing file contents.");
                privacyOnboarding = JsonConvert.DeserializeObject<PrivacyOnboardingModel>(serializedContent);
            }

            if (string.IsNullOrWhiteSpace(countryCode))
            {
                // The null-coalescing covers a file whose JSON is the literal null.
                return privacyOnboarding ?? new PrivacyOnboardingModel();
            }

            Logger.LogInfoInternal("Performing Privacy migrations.");
            PrivacyOnboardingModel updatedPrivacyOnboarding = s_migrationService.Migrate(privacyOnboarding, countryCode);
            // Only a version change triggers the write. Its reason is Migration, and the watcher
            // later raises the event.
            if (privacyOnboarding != null && updatedPrivacyOnboarding.Version != privacyOnboarding.Version)
            {
                Logger.LogInfoInternal("Saving migrated Privacy.");
                privacyOnboarding.ModifiedDate = DateTime.Now;
                string contentToSave = TryGetHashedContent(updatedPrivacyOnboarding);

                _configurationChangeReason = ConfigurationChangeReason.Migration;
                _privacyOnboardingFile.Write(contentToSave);
            }

            return updatedPrivacyOnboarding;
        }

        /// <summary>
        /// Blocks on the asynchronous status. Only NotOfAge counts as underage; any other status
        /// returns false.
        /// </summary>
        private bool IsUserIdUnderAge(string userId)
        {
            AgeStatus ageStatus = _ageGateFileManager.GetAgeStatusAsync(userId).GetAwaiter().GetResult();
            Logger.LogInfoInternal("AgeGate Status: " + ageStatus.ToString());
            return ageStatus == AgeStatus.NotOfAge;
        }

        /// <summary>
        /// Events stay off until the background work ends. Changes during that time raise no
        /// events, including repeated Changed events for one write and writes caused by this
        /// handler's own work.
        /// </summary>
        private void OnPrivacyOnboardingSharedFileChanged(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            _fileSystemWatcher.EnableRaisingEvents = false;
            Task.Run(() =>
            {
                try
                {
                    Logger.LogInfoInternal("Privacy File Change detected.");
                    // The result is ignored, and the wait has no timeout.
                    LockPrivacyOnboardingFile();

                    PrivacyOnboardingModel originalPrivacyOnboarding;
                    lock (_privacyOnboardingLock)
                    {
                        originalPrivacyOnboarding = this.PrivacyOnboardingModel;
                    }
                    // A null country code means no migration. The cache takes the new model even
                    // when no event is raised.
                    PrivacyOnboardingModel changedPrivacyOnboarding = TryGetPrivacyOnboardingInternal();
                    this.PrivacyOnboardingModel = changedPrivacyOnboarding;

                    // The notification is skipped only when all of these hold: a previous model
                    // existed; the user and underage flag match; the option counts match; no
                    // same-named pair at one index differs in value; and the reason is not
                    // AgeGate. Options are compared by position, so pairs whose names differ at an
                    // index count as equal. Example: [A=Yes, B=No] against [a=Yes, B=Yes] differs
                    // at index 1, so the event is raised.
                    if (originalPrivacyOnboarding != null &&
                        originalPrivacyOnboarding.UserId == changedPrivacyOnboarding.UserId &&
                        originalPrivacyOnboarding.IsUnderAge == changedPrivacyOnboarding.IsUnderAge)
                    {
                        bool areConfigurationOptionsSame = originalPrivacyOnboarding.ConfigurationOptions.Length == changedPrivacyOnboarding.ConfigurationOptions.Length;
                        if (areConfigurationOptionsSame)
                        {
                            for (int index = 0; index < originalPrivacyOnboarding.ConfigurationOptions?.Length; index++)
                            {
                                PrivacyOnboardingConfigurationOptionModel firstConfigurationOption = originalPrivacyOnboarding.ConfigurationOptions[index];
                                PrivacyOnboardingConfigurationOptionModel secondConfigurationOption = changedPrivacyOnboarding.ConfigurationOptions[index];
                                if (string.Equals(firstConfigurationOption.Name, secondConfigurationOption.Name, StringComparison.OrdinalIgnoreCase) &&
                                    firstConfigurationOption.Value != secondConfigurationOption.Value)
                                {
                                    areConfigurationOptionsSame = false;
                                }
                            }

                            // An AgeGate write is announced even when the options are unchanged,
                            // because the date-of-birth handler can write with the same flag.
                            if (areConfigurationOptionsSame && _configurationChangeReason != ConfigurationChangeReason.AgeGate)
                            {
                                Logger.LogInfoInternal("Privacy Onboarding is the same - skipping changed notification.");
                                // The finally block still unlocks and turns events back on.
                                return;
                            }
                        }
                    }

                    // changedPrivacyOnboarding is also the cached object, so forcing options to No
                    // changes both the cache and the event payload.
                    if (changedPrivacyOnboarding.IsUnderAge)
                    {
                        UpdateUnderAgeUserConfiguration(changedPrivacyOnboarding);
                    }

                    // Unknown means this instance has no write pending, so the change came from
                    // another writer of the shared file.
                    if (_configurationChangeReason == ConfigurationChangeReason.Unknown)
                    {
                        _configurationChangeReason = ConfigurationChangeReason.SharedFileUpdate;
                    }

                    Logger.LogInfoInternal("Notifying subscribers about Privacy Onboarding change.");
                    PrivacyEvents.RaisePrivacyConfigurationChangedEvent(new PrivacyConfigurationChangedEventArgs(changedPrivacyOnboarding, originalPrivacyOnboarding, _configurationChangeReason, _configurationChangeButtonType, _configurationChangeUserEventSource));

                    // Reset so the next change starts as Unknown unless a writer sets a reason.
                    _configurationChangeReason = ConfigurationChangeReason.Unknown;
                    _configurationChangeButtonType = OnboardingButtonType.Undefined;
                    _configurationChangeUserEventSource = UserEventSource.Unknown;
                }
                finally
                {
                    UnlockPrivacyOnboardingFile();
                    _fileSystemWatcher.EnableRaisingEvents = true;
                }
            });
        }

        /// <summary>
        /// Runs on a worker thread under the named mutex. The stored model is used without
        /// migration, and an unchanged user id (compared case-insensitively) writes nothing. A new
        /// id is written with reason UserSession and a fresh underage flag, and the watcher then
        /// raises the event.
        /// </summary>
        private void OnUserIdChanged(object sender, UserIdChangedEventArgs userIdChangedEventArgs)
        {
            Task.Run(() =>
            {
                try
                {
                    Logger.LogInfoInternal("User Id Changed.");
                    LockPrivacyOnboardingFile();

                    PrivacyOnboardingModel privacyOnboarding = GetPrivacyOnboardingInternal(string.Empty);
                    if (userIdChangedEventArgs.UserId.Equals(privacyOnboarding.UserId, StringComparison.OrdinalIgnoreCase))
                    {
                        Logger.LogInfoInternal("User Id is the same - skipping.");
                        return;
                    }

                    privacyOnboarding.UserId = userIdChangedEventArgs.UserId;
                    _configurationChangeReason = ConfigurationChangeReason.UserSession;

                    // An empty user id counts as not underage and skips the age-gate query.
                    bool userIdIsUnderAge = !string.IsNullOrEmpty(privacyOnboarding.UserId) && IsUserIdUnderAge(userIdChangedEventArgs.UserId);
                    Logger.LogInfoInternal("UserId Original IsUnderAge: " + privacyOnboarding.IsUnderAge.ToString() + " AgeGate reports: " + userIdIsUnderAge.ToString());
                    privacyOnboarding.IsUnderAge = userIdIsUnderAge;

                    Logger.LogInfoInternal("Updating User Id in Privacy file.");
                    string serializedContent = TryGetHashedContent(privacyOnboarding);
                    _privacyOnboardingFile.Write(serializedContent);
                }
                finally
                {
                    UnlockPrivacyOnboardingFile();
                }
            });
        }

        /// <summary>
        /// Runs on a worker thread under the named mutex. The file is rewritten when the age-gate
        /// result differs from the stored flag. With an equal flag it is still rewritten when the
        /// reported age is above 18: an age of 25 writes, while 18 or less skips. Each write uses
        /// reason AgeGate.
        /// </summary>
        private void OnUserSetDateOfBirth(object sender, AgeGateUserSetDateOfBirthEventArgs ageGateUserSetDateOfBirthEventArgs)
        {
            Task.Run(() =>
            {
                try
                {
                    Logger.LogInfoInternal("User set Date of Birth.");
                    LockPrivacyOnboardingFile();

                    PrivacyOnboardingModel privacyOnboarding = GetPrivacyOnboardingInternal(string.Empty);
                    privacyOnboarding.UserId = ageGateUserSetDateOfBirthEventArgs.UserId;
                    bool ageGateIsUnderAge = IsUserIdUnderAge(ageGateUserSetDateOfBirthEventArgs.UserId);

                    // This calls GetAgeStatusAsync a second time for the log message.
                    Logger.LogInfoInternal($"UserId Original IsUnderAge: {privacyOnboarding.IsUnderAge} AgeGate reports: {ageGateIsUnderAge}, Status: {_ageGateFileManager.GetAgeStatusAsync(ageGateUserSetDateOfBirthEventArgs.UserId).GetAwaiter().GetResult()}");
                    if (privacyOnboarding.IsUnderAge != ageGateIsUnderAge)
                    {
                        SetAgeData(privacyOnboarding, ageGateIsUnderAge);
                    }
                    else
                    {
                        if (_ageGateFileManager.GetUserAgeAsync(ageGateUserSetDateOfBirthEventArgs.UserId).Result > 18)
                        {
                            SetAgeData(privacyOnboarding, ageGateIsUnderAge);
                        }
                        else
                        {
                            Logger.LogInfoInternal("Date of Birth doesn't change privacy state - skipping.");
                        }
                    }
                }
                finally
                {
                    UnlockPrivacyOnboardingFile();
                }
            });
        }

        /// <summary>
        /// Sets the AgeGate reason before writing so the watcher raises the event even if the
        /// options compare equal.
        /// </summary>
        private void SetAgeData(PrivacyOnboardingModel privacyOnboarding, bool isUnderAge)
        {
            _configurationChangeReason = ConfigurationChangeReason.AgeGate;
            privacyOnboarding.IsUnderAge = isUnderAge;

            Logger.LogInfoInternal("Updating User Under Age state in privacy file.");
            string serializedContent = TryGetHashedContent(privacyOnboarding);
            _privacyOnboardingFile.Write(serializedContent);
        }

        /// <summary>
        /// Serializes without indentation, then hashes, and returns an empty string if either step
        /// throws.
        /// </summary>
        private string TryGetHashedContent(PrivacyOnboardingModel privacyOnboarding)
        {
            try
            {
                return Hasher.Hash(JsonConvert.SerializeObject(privacyOnboarding, Formatting.None));
            }
            catch (Exception exception)
            {
                Logger.LogErrorInternal($"Exception while hashing content: {exception}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Logs any exception and returns a new model. The default null country code skips
        /// migration.
        /// </summary>
        private PrivacyOnboardingModel TryGetPrivacyOnboardingInternal(string countryCode = null)
        {
            try
            {
                return GetPrivacyOnboardingInternal(countryCode);
            }
            catch (Exception exception)
            {
                Logger.LogErrorInternal($"Exception when getting onboarding values: {exception}");
                return new PrivacyOnboardingModel();
            }
        }

        /// <summary>
        /// Changes the given model in place. The age gate is queried on a worker thread while the
        /// caller waits, and an empty user id counts as not underage. When the result differs from
        /// the stored flag, the flag is updated and the date-of-birth event is raised.
        /// </summary>
        private void UpdateUnderAgeUserConfiguration(PrivacyOnboardingModel privacyOnboarding)
        {
            Logger.LogInfoInternal("Checking if user is still under age.");

            bool isUserIdUnderAge = !string.IsNullOrEmpty(privacyOnboarding.UserId) && Task.Run(() => IsUserIdUnderAge(privacyOnboarding.UserId)).GetAwaiter().GetResult();
            if (isUserIdUnderAge != privacyOnboarding.IsUnderAge)
            {
                Logger.LogInfoInternal("Under age state needs updating, updating onboarding model.");
                privacyOnboarding.IsUnderAge = isUserIdUnderAge;
                // Handlers of this event, including this instance's OnUserSetDateOfBirth, rewrite
                // the shared file on a worker thread.
                AgeGateEvents.RaiseUserSetDateOfBirth(new AgeGateUserSetDateOfBirthEventArgs(privacyOnboarding.UserId));
            }

            // Every option of an underage user is set to No.
            if (privacyOnboarding.IsUnderAge)
            {
                Logger.LogInfoInternal("User is underage, updating configuration selections.");

                foreach (PrivacyOnboardingConfigurationOptionModel configurationOption in privacyOnboarding?.ConfigurationOptions)
                {
                    configurationOption.Value = PrivacyOnboardingConfigurationOptionValue.No;
                }

                privacyOnboarding.ConfigurationOptions = privacyOnboarding.ConfigurationOptions;
            }
        }
    }
}
