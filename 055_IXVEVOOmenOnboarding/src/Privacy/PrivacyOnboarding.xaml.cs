/*
 * Hosts the privacy onboarding screen. It shows either an information notice or a configuration
 * page of options, saves the user's choices through PrivacyOnboardingFileService, and reports
 * button, link and view changes through PrivacyEvents. When the control becomes visible, Load
 * starts a background task that takes a shared file lock, reads the stored configuration for the
 * current country code, and applies it on the UI thread through UpdatePrivacyOnboarding, which
 * either skips onboarding or picks the view through UpdateState. A named event handle lets another
 * instance that cannot get the lock signal the holder, which then brings its main window to the
 * foreground. Hiding, unloading or disposing the control runs Unload, which cancels the task and
 * wakes it so it releases the lock and disposes its own token source and event handle.
 */
using IXVEVO.Omen.Onboarding.Extensions;
using IXVEVO.Omen.Onboarding.Privacy.Constants;
using IXVEVO.Omen.Onboarding.Privacy.Controls;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using IXVEVO.Omen.Onboarding.Privacy.Events;
using IXVEVO.Omen.Onboarding.Theming;
using IXVEVO.Omen.Onboarding.Utilities;
using Microsoft.Win32;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Application = System.Windows.Application;

namespace IXVEVO.Omen.Onboarding.Privacy
{
    /// <summary>
    /// Provides the UI layer for the Privacy Onboarding process.
    /// </summary>
    public sealed partial class PrivacyOnboarding : BindableUserControlBase, IDisposable
    {
        #region Public Fields

        /// <summary>
        /// Identifies the <see cref="CountryCode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CountryCodeProperty = DependencyProperty.Register(
            nameof(CountryCode),
            typeof(string),
            typeof(PrivacyOnboarding),
            new PropertyMetadata(CountryCodes.UNITED_STATES, OnCountryCodeChanged));

        /// <summary>
        /// Identifies the <see cref="DisplaySource"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplaySourceProperty = DependencyProperty.Register(
            nameof(DisplaySource),
            typeof(DisplaySource),
            typeof(PrivacyOnboarding),
            new PropertyMetadata(DisplaySource.Onboarding, OnDisplaySourceChanged));

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Passed as the timeout to every LockPrivacyOnboardingFile call. The retry loop in
        /// HandleFileLocking checks for cancellation only between calls, so this value bounds how
        /// long each check can be put off.
        /// </summary>
        private const int ShortFileLockTimeoutMilliseconds = 2500;

        /// <summary>
        /// Created in Load for each locking run, then cancelled, disposed and cleared by the worker
        /// at the end of HandleFileLocking. Unload cancels it to end both the lock retry loop and
        /// the wait loop.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// A named, auto-reset event shared by every instance that opens the same name, including
        /// other processes. A run that fails to get the lock sets it to wake the lock holder, and
        /// Unload sets it to wake this control's own worker.
        /// </summary>
        private EventWaitHandle _eventWaitHandle;
        /// <summary>
        /// The last task started by Load. Load checks whether it has completed before starting a
        /// new run, and Dispose checks it before disposing the shared members.
        /// </summary>
        private Task _fileLockingTask;
        private bool _isConfigurationAcceptButtonEnabled = false;
        /// <summary>
        /// True while this control's worker holds the file lock. The worker writes it, Unload
        /// clears it under _isSharedFileLockAcquiredLock, and Load reads it so it does not start a
        /// second run.
        /// </summary>
        private bool _isSharedFileLockAcquired = false;
        private bool _isUnderAge;
        private bool _isHoldState;
        /// <summary>
        /// The last expanded option expander, kept so it can be collapsed when another one opens.
        /// </summary>
        private Expander _selectedConfigurationOptionExpander;
        private PrivacyOnboardingViewState _viewState;
        /// <summary>
        /// Guards the double checks of _isSharedFileLockAcquired in Load and Unload.
        /// </summary>
        private readonly object _isSharedFileLockAcquiredLock = new();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Instantiates a new <see cref="PrivacyOnboarding"/> instance.
        /// </summary>
        public PrivacyOnboarding()
        {
            LocalizationUtility.LoadLocalizedResourceDictionary();
            // Both subscriptions are to static events, which keep this control reachable until
            // OnUnloaded removes the handlers.
            SystemEvents.UserPreferenceChanged += OnSystemUserPreferenceChanged;
            PrivacyEvents.PrivacyConfigurationChanged += OnPrivacyConfigurationChanged;

            InitializeComponent();
            // Visibility drives the file lock: showing the control calls Load and hiding it calls
            // Unload.
            IsVisibleChanged += OnIsVisibleChanged;
            Unloaded += OnUnloaded;
            // Applied here and applied again from OnSystemUserPreferenceChanged whenever the
            // accessibility settings change.
            ThemeManager.SetDefaultTheme();
        }
        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the country code.
        /// </summary>
        public string CountryCode
        {
            // Defaults to CountryCodes.UNITED_STATES. Changing this property or DisplaySource
            // calls UpdateState, so the view and the accept button follow the new value.
            get => (string)GetValue(CountryCodeProperty);
            set => SetValue(CountryCodeProperty, value);
        }

        /// <summary>
        /// Gets or sets the display source.
        /// </summary>
        public DisplaySource DisplaySource
        {
            get => (DisplaySource)GetValue(DisplaySourceProperty);
            set => SetValue(DisplaySourceProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [IsHoldState] is true.
        /// </summary>
        public bool IsHoldState
        {
            get => _isHoldState;
            // When true, OnAcceptClick still saves, but it leaves ViewState as it is instead of
            // moving to Done.
            set => SetProperty(ref _isHoldState, value);
        }

        /// <summary>
        /// Gets a value indicating whether [ConfigurationAcceptButton] is enabled.
        /// </summary>
        public bool IsConfigurationAcceptButtonEnabled
        {
            get => _isConfigurationAcceptButtonEnabled;
            // UpdateState sets this from whether any option is still Unset. The value-changed
            // handler forces it on when sending data to the United States is declined.
            private set => SetProperty(ref _isConfigurationAcceptButtonEnabled, value);
        }

        /// <summary>
        /// Gets a value indicating whether [ConfigurationOptionsEnabled] is active.
        /// </summary>
        public bool IsConfigurationOptionsEnabled => !IsUnderAge;

        /// <summary>
        /// Gets a value indicating whether [IsUnderAge] is the set age.
        /// </summary>
        public bool IsUnderAge
        {
            get => _isUnderAge;
            // Set only from a loaded or changed configuration in UpdatePrivacyOnboarding. While it
            // is true, every option is shown as No, and Accept All, Decline All and Accept skip
            // saving.
            private set => SetProperty(ref _isUnderAge, value);
        }

        /// <summary>
        /// Gets or sets the view state.
        /// </summary>
        public PrivacyOnboardingViewState ViewState
        {
            get => _viewState;
            // Set by the click handlers, UpdateState and UpdatePrivacyOnboarding. After the worker
            // applies the stored configuration, a result of Skip or Done makes HandleFileLocking
            // cancel its run.
            private set => SetProperty(ref _viewState, value);
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Releases the resources used by the current instance.
        /// </summary>
        public void Dispose()
        {
            // Unload signals the worker before the token source is disposed. While the worker is
            // still running it disposes both members itself in its teardown.
            Unload();

            if (_fileLockingTask == null || _fileLockingTask.IsCompleted)
            {
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
                _eventWaitHandle?.Dispose();
            }
        }

        #endregion Public Methods

        #region Private Methods

        private static void OnCountryCodeChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs
        )
        {
            // Property-changed callbacks are static, so the instance is recovered from the sender;
            // a sender of any other type is ignored.
            PrivacyOnboarding privacyOnboarding = dependencyObject as PrivacyOnboarding;

            privacyOnboarding?.UpdateState();
        }

        private static void OnDisplaySourceChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs
        )
        {
            PrivacyOnboarding privacyOnboarding = dependencyObject as PrivacyOnboarding;

            privacyOnboarding?.UpdateState();
        }

        /// <summary>
        /// Bundles the chosen option values with the current CountryCode and IsUnderAge. Every save
        /// passes this model to SavePrivacyConfiguration.
        /// </summary>
        private PrivacyOnboardingModel CreatePrivacyConfiguration(PrivacyOnboardingConfigurationOptionModel[] configurationOptions)
        {
            return new PrivacyOnboardingModel
            {
                ConfigurationOptions = configurationOptions,
                CountryCode = CountryCode,
                IsUnderAge = IsUnderAge
            };
        }

        /// <summary>
        /// Runs on a worker thread started by Load. The country code arrives as a parameter because
        /// the dependency property can only be read on the UI thread.
        /// </summary>
        private void HandleFileLocking(string countryCode)
        {
            _isSharedFileLockAcquired = PrivacyOnboardingFileService.LockPrivacyOnboardingFile(ShortFileLockTimeoutMilliseconds);

            if (!_isSharedFileLockAcquired)
            {
                // Setting the named event wakes the instance that holds the lock so it brings its
                // window forward. This run then keeps retrying until it gets the lock or Unload
                // cancels.
                _eventWaitHandle.Set();

                while (!_isSharedFileLockAcquired && !_cancellationTokenSource.IsCancellationRequested)
                {
                    _isSharedFileLockAcquired = PrivacyOnboardingFileService.LockPrivacyOnboardingFile(ShortFileLockTimeoutMilliseconds);
                }
            }

            if (_isSharedFileLockAcquired)
            {
                // Read on the worker thread. The result is applied through Dispatcher.Invoke
                // because UpdatePrivacyOnboarding changes bound properties and option controls
                // that belong to the UI thread.
                PrivacyOnboardingModel privacyOnboarding = PrivacyOnboardingFileService.GetPrivacyOnboardingInternal(countryCode);

                Dispatcher.Invoke(() =>
                {
                    UpdatePrivacyOnboarding(privacyOnboarding);

                    // When the stored configuration leaves nothing to ask, cancelling makes the
                    // wait loop below end at its next wake-up instead of bringing the window
                    // forward.
                    if (ViewState == PrivacyOnboardingViewState.Skip ||
                        ViewState == PrivacyOnboardingViewState.Done)
                    {
                        _cancellationTokenSource.Cancel();
                    }
                });

                // Blocks until the named event is set, either by another instance that failed to
                // get the lock or by Unload; each Set of the auto-reset event releases one wait.
                // Cancellation is checked after waking, so a wake-up from Unload ends the loop and
                // the lock is released.
                while (_eventWaitHandle.WaitOne())
                {
                    if (_cancellationTokenSource.IsCancellationRequested)
                    {
                        break;
                    }

                    Dispatcher.Invoke(() =>
                    {
                        // Each signal from another instance brings this instance's main window to
                        // the front, if it has one.
                        Application.Current.MainWindow?.BringToForeground();
                    });
                }

                PrivacyOnboardingFileService.UnlockPrivacyOnboardingFile();
            }

            // This teardown runs on every path, whether or not the lock was ever acquired.
            // Clearing the flag lets the next Load start a fresh run, and because the worker
            // disposes these members itself, Dispose only disposes them once the task has
            // finished.
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = null;
            _eventWaitHandle.Dispose();
            _isSharedFileLockAcquired = false;
        }

        private void Load()
        {
            // This uses double-checked locking, so repeated visibility changes start at most one
            // locking task. The flag is set only on the worker thread, so a task that is still
            // running is waited for before another one starts.
            if (!_isSharedFileLockAcquired)
            {
                lock (_isSharedFileLockAcquiredLock)
                {
                    if (!_isSharedFileLockAcquired)
                    {
                        Task previousTask = _fileLockingTask;

                        if (previousTask != null && !previousTask.IsCompleted)
                        {
                            // While a previous run is still tearing down, Load is retried on the
                            // UI thread after that run completes. The retry happens only if the
                            // control is still visible and no newer run has replaced that task.
                            previousTask.ContinueWith(_ => Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (IsVisible && _fileLockingTask == previousTask)
                                {
                                    Load();
                                }
                            })));
                            return;
                        }

                        // Both the event and the token source are created fresh for each run,
                        // because the previous run disposed its own.
                        _eventWaitHandle = new(false, EventResetMode.AutoReset, "4eaa0327-c79e-4ee2-ad71-90bfccbad267");
                        _cancellationTokenSource = new();
                        // Copied on the UI thread, because the worker cannot read the dependency
                        // property.
                        string countryCode = CountryCode;

                        _fileLockingTask = Task.Run(() => HandleFileLocking(countryCode), _cancellationTokenSource.Token);
                    }
                }
            }
        }

        /// <summary>
        /// Marks every option Yes, both on screen and in the saved model. Saving and the user event
        /// happen only when not under age, but the view moves to Done either way.
        /// </summary>
        private void OnAcceptAllClick(object sender, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            PrivacyOnboardingConfigurationOptionModel[] configurationOptions = new PrivacyOnboardingConfigurationOptionModel[PrivacyOnboardingControl.ConfigurationOptions.Count];

            for (int index = 0; index < PrivacyOnboardingControl.ConfigurationOptions.Count; index++)
            {
                PrivacyOnboardingConfigurationOption privacyOnboardingConfigurationOption = PrivacyOnboardingControl.ConfigurationOptions[index];

                privacyOnboardingConfigurationOption.Value = PrivacyOnboardingConfigurationOptionValue.Yes;
                configurationOptions[index] = new PrivacyOnboardingConfigurationOptionModel
                {
                    Name = privacyOnboardingConfigurationOption.Name,
                    Value = PrivacyOnboardingConfigurationOptionValue.Yes
                };
            }

            if (!IsUnderAge)
            {
                PrivacyOnboardingFileService.SavePrivacyConfiguration(CreatePrivacyConfiguration(configurationOptions), OnboardingButtonType.AcceptAll, UserEventSource.Notice);
                PrivacyEvents.RaisePrivacyUserEvent(new ButtonClickPrivacyUserEventArgs(OnboardingButtonType.AcceptAll, UserEventSource.Notice));
            }

            ViewState = PrivacyOnboardingViewState.Done;
            PrivacyEvents.RaisePrivacyViewChangedEvent(PrivacyViewChangedEventArgs.Create(ViewState));
        }

        private void OnAcceptClick(object sender, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            PrivacyOnboardingConfigurationOptionModel[] configurationOptions = new PrivacyOnboardingConfigurationOptionModel[PrivacyOnboardingControl.ConfigurationOptions.Count];
            PrivacyOnboardingConfigurationOption configurationOption = null;

            for (int index = 0; index < PrivacyOnboardingControl.ConfigurationOptions.Count; index++)
            {
                PrivacyOnboardingConfigurationOption privacyOnboardingConfigurationOption = PrivacyOnboardingControl.ConfigurationOptions[index];

                // Finds the option for sending data to the United States, if one exists. When
                // several options share that name, the last one wins.
                if (privacyOnboardingConfigurationOption.Name == ConfigurationOptionNames.SendDataToUnitedStates)
                {
                    configurationOption = privacyOnboardingConfigurationOption;
                }
            }

            for (int index = 0; index < PrivacyOnboardingControl.ConfigurationOptions.Count; index++)
            {
                PrivacyOnboardingConfigurationOption privacyOnboardingConfigurationOption = PrivacyOnboardingControl.ConfigurationOptions[index];

                // Other options keep their on-screen value only when the transfer option is absent
                // or set to Yes; otherwise they are saved as No. For example, with the transfer
                // option at No and another option shown as Yes, both are saved as No.
                configurationOptions[index] = new PrivacyOnboardingConfigurationOptionModel
                {
                    Name = privacyOnboardingConfigurationOption.Name,
                    Value = (privacyOnboardingConfigurationOption.Name == ConfigurationOptionNames.SendDataToUnitedStates || configurationOption == null || configurationOption.Value == PrivacyOnboardingConfigurationOptionValue.Yes)
                        ? privacyOnboardingConfigurationOption.Value
                        : PrivacyOnboardingConfigurationOptionValue.No
                };
            }

            // Unlike the notice buttons, this handler raises the user event before saving, and it
            // raises it even when the user is under age.
            PrivacyEvents.RaisePrivacyUserEvent(new ButtonClickPrivacyUserEventArgs(OnboardingButtonType.Ok, UserEventSource.ManageOptions));

            if (!IsUnderAge)
            {
                PrivacyOnboardingFileService.SavePrivacyConfiguration(CreatePrivacyConfiguration(configurationOptions), OnboardingButtonType.Ok, UserEventSource.ManageOptions);
            }

            // In hold state the view stays where it was, but a view change event is still raised
            // with that state.
            ViewState = IsHoldState ? ViewState : PrivacyOnboardingViewState.Done;
            PrivacyEvents.RaisePrivacyViewChangedEvent(PrivacyViewChangedEventArgs.Create(ViewState));
        }

        /// <summary>
        /// Returns from the configuration page to the notice without saving anything.
        /// </summary>
        private void OnBackClick(object sender, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;
            ViewState = PrivacyOnboardingViewState.Information;
            PrivacyEvents.RaisePrivacyUserEvent(new ButtonClickPrivacyUserEventArgs(OnboardingButtonType.Back, UserEventSource.ManageOptions));
            PrivacyEvents.RaisePrivacyViewChangedEvent(PrivacyViewChangedEventArgs.Create(ViewState));
        }

        /// <summary>
        /// Keeps only one option expander open. When a different expander opens, the previously
        /// selected one is collapsed; re-expanding the same expander leaves it open.
        /// </summary>
        private void OnConfigurationOptionExpanderExpanded(object sender, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            // OriginalSource identifies the expander that actually expanded, even while the event
            // bubbles through the elements above it.
            if (routedEventArgs.OriginalSource is Expander expanderToBeSelected)
            {
                if (_selectedConfigurationOptionExpander != null)
                {
                    _selectedConfigurationOptionExpander.IsExpanded = _selectedConfigurationOptionExpander == expanderToBeSelected;
                }

                _selectedConfigurationOptionExpander = expanderToBeSelected;
            }
        }

        /// <summary>
        /// Mirrors OnAcceptAllClick with every option set to No: the save and user event are
        /// skipped when under age, and the view still moves to Done.
        /// </summary>
        private void OnDeclineAllClick(object sender, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            PrivacyOnboardingConfigurationOptionModel[] configurationOptions = new PrivacyOnboardingConfigurationOptionModel[PrivacyOnboardingControl.ConfigurationOptions.Count];

            for (int index = 0; index < PrivacyOnboardingControl.ConfigurationOptions.Count; index++)
            {
                PrivacyOnboardingConfigurationOption privacyOnboardingConfigurationOption = PrivacyOnboardingControl.ConfigurationOptions[index];

                privacyOnboardingConfigurationOption.Value = PrivacyOnboardingConfigurationOptionValue.No;

                configurationOptions[index] = new PrivacyOnboardingConfigurationOptionModel
                {
                    Name = privacyOnboardingConfigurationOption.Name,
                    Value = PrivacyOnboardingConfigurationOptionValue.No
                };
            }

            if (!IsUnderAge)
            {
                PrivacyOnboardingFileService.SavePrivacyConfiguration(CreatePrivacyConfiguration(configurationOptions), OnboardingButtonType.DeclineAll, UserEventSource.Notice);
                PrivacyEvents.RaisePrivacyUserEvent(new ButtonClickPrivacyUserEventArgs(OnboardingButtonType.DeclineAll, UserEventSource.Notice));
            }

            ViewState = PrivacyOnboardingViewState.Done;
            PrivacyEvents.RaisePrivacyViewChangedEvent(PrivacyViewChangedEventArgs.Create(ViewState));
        }

        private void OnHyperlinkRequestNavigate(object sender, RequestNavigateEventArgs requestNavigateEventArgs)
        {
            requestNavigateEventArgs.Handled = true;

            string uri = requestNavigateEventArgs.Uri.ToString();

            // Shell execution hands the URI to the system's default handler rather than navigating
            // inside the control.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri) { UseShellExecute = true });

            // Links opened from the notice are reported with Notice as their source; links from
            // any other view count as ManageOptions.
            UserEventSource userEventSource = ViewState == PrivacyOnboardingViewState.Information ? UserEventSource.Notice : UserEventSource.ManageOptions;

            PrivacyEvents.RaisePrivacyUserEvent(new HyperlinkClickPrivacyUserEventArgs(uri, userEventSource));
        }

        /// <summary>
        /// Saves every option as No with RestrictedOk and ends onboarding. Unlike the other save
        /// handlers, there is no under-age check here.
        /// </summary>
        private void OnInformationOkClick(object sender, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            PrivacyOnboardingConfigurationOptionModel[] configurationOptions = new PrivacyOnboardingConfigurationOptionModel[PrivacyOnboardingControl.ConfigurationOptions.Count];

            for (int index = 0; index < PrivacyOnboardingControl.ConfigurationOptions.Count; index++)
            {
                PrivacyOnboardingConfigurationOption privacyOnboardingConfigurationOption = PrivacyOnboardingControl.ConfigurationOptions[index];

                privacyOnboardingConfigurationOption.Value = PrivacyOnboardingConfigurationOptionValue.No;

                configurationOptions[index] = new PrivacyOnboardingConfigurationOptionModel
                {
                    Name = privacyOnboardingConfigurationOption.Name,
                    Value = PrivacyOnboardingConfigurationOptionValue.No
                };
            }

            PrivacyOnboardingFileService.SavePrivacyConfiguration(CreatePrivacyConfiguration(configurationOptions), OnboardingButtonType.RestrictedOk, UserEventSource.Notice);
            PrivacyEvents.RaisePrivacyUserEvent(new ButtonClickPrivacyUserEventArgs(OnboardingButtonType.RestrictedOk, UserEventSource.Notice));

            ViewState = PrivacyOnboardingViewState.Done;
            PrivacyEvents.RaisePrivacyViewChangedEvent(PrivacyViewChangedEventArgs.Create(ViewState));
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            bool isVisible = (bool)dependencyPropertyChangedEventArgs.NewValue;
            Logger.LogInfoInternal($"Is Visible: {isVisible}");

            if (isVisible)
            {
                Load();
            }
            else
            {
                Unload();
            }
        }

        /// <summary>
        /// ViewState is set to Configuration before UpdateState runs, so UpdateState takes its
        /// configuration branch even for the Onboarding source and works out the accept button
        /// state.
        /// </summary>
        private void OnManageOptionsClick(object sender, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;
            PrivacyEvents.RaisePrivacyUserEvent(new ButtonClickPrivacyUserEventArgs(OnboardingButtonType.ManageOptions, UserEventSource.Notice));
            ViewState = PrivacyOnboardingViewState.Configuration;
            PrivacyEvents.RaisePrivacyViewChangedEvent(PrivacyViewChangedEventArgs.Create(ViewState, OnboardingButtonType.ManageOptions));

            UpdateState();
        }

        private void OnPrivacyConfigurationChanged(object sender, PrivacyConfigurationChangedEventArgs privacyConfigurationChangedEventArgs)
        {
            // Only age gate and user session changes reapply the configuration; changes for any
            // other reason are ignored here.
            if (privacyConfigurationChangedEventArgs.ConfigurationChangeReason == ConfigurationChangeReason.AgeGate ||
                privacyConfigurationChangedEventArgs.ConfigurationChangeReason == ConfigurationChangeReason.UserSession)
            {
                UpdatePrivacyOnboarding(privacyConfigurationChangedEventArgs.NewPrivacyConfiguration);
            }
        }

        private void OnPrivacyOnboardingConfigurationOptionValueChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            // Source is used rather than OriginalSource, so the match is the option control itself
            // and not an element inside it.
            if (routedEventArgs.Source is PrivacyOnboardingConfigurationOption configurationOption)
            {
                // Show the other configuration options only while sending data to the United States is allowed.
                if (configurationOption.Name == ConfigurationOptionNames.SendDataToUnitedStates)
                {
                    for (int index = 0; index < PrivacyOnboardingControl.ConfigurationOptions.Count; index++)
                    {
                        PrivacyOnboardingConfigurationOption privacyOnboardingConfigurationOption = PrivacyOnboardingControl.ConfigurationOptions[index];

                        if (privacyOnboardingConfigurationOption.Name != ConfigurationOptionNames.SendDataToUnitedStates)
                        {
                            // The other options are visible only while the transfer option is Yes.
                            // For example, switching it to No collapses every other option, and
                            // switching it back to Yes shows them again.
                            privacyOnboardingConfigurationOption.Visibility = configurationOption?.Value == PrivacyOnboardingConfigurationOptionValue.Yes ? Visibility.Visible : Visibility.Collapsed;
                        }
                    }
                }

                // Recomputes the view and the accept button. The check below then overrides a
                // disabled button, because once the transfer is declined OnAcceptClick saves every
                // other option as No whatever is still Unset.
                UpdateState();

                // Enable the accept button once sending data to the United States has been declined.
                if (configurationOption.Name == ConfigurationOptionNames.SendDataToUnitedStates && configurationOption.Value == PrivacyOnboardingConfigurationOptionValue.No)
                {
                    IsConfigurationAcceptButtonEnabled = true;
                }
            }
        }

        private void OnSystemUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs userPreferenceChangedEventArgs)
        {
            if (userPreferenceChangedEventArgs.Category == UserPreferenceCategory.Accessibility)
            {
                ThemeManager.SetDefaultTheme();
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Logger.LogInfoInternal($"Unloading {nameof(PrivacyOnboarding)} Control.");

            routedEventArgs.Handled = true;
            // Removing these handlers releases the hold that the static events have on the
            // control.
            SystemEvents.UserPreferenceChanged -= OnSystemUserPreferenceChanged;
            PrivacyEvents.PrivacyConfigurationChanged -= OnPrivacyConfigurationChanged;

            Unload();
        }

        /// <summary>
        /// Tells the worker to stop and release the lock. Setting the event wakes the worker's wait
        /// so it sees the cancellation, and the second Cancel covers a run that is still retrying
        /// the lock while its flag is still false.
        /// </summary>
        private void Unload()
        {
            try
            {
                if (_isSharedFileLockAcquired)
                {
                    lock (_isSharedFileLockAcquiredLock)
                    {
                        if (_isSharedFileLockAcquired)
                        {
                            _cancellationTokenSource?.Cancel();
                            _eventWaitHandle.Set();
                            _isSharedFileLockAcquired = false;
                        }
                    }
                }

                _cancellationTokenSource?.Cancel();
            }
            catch (Exception exception)
            {
                // Errors are logged and not rethrown, so hiding, unloading or disposing the
                // control never throws from here.
                Logger.LogError($"{exception.ToString()}");
            }
        }

        private void UpdatePrivacyOnboarding(PrivacyOnboardingModel privacyOnboarding)
        {
            IsUnderAge = privacyOnboarding.IsUnderAge;

            // A stored configuration with at least one option is treated as an existing choice, so
            // the Onboarding source skips the notice; other display sources still show the page.
            bool skipOnboarding = privacyOnboarding.ConfigurationOptions.Length > 0 && DisplaySource == DisplaySource.Onboarding;

            // Each option's value is set as follows. Under age forces No, and no stored options in
            // the United States defaults to Yes. Otherwise each option takes the stored value with
            // the same name, and an option missing from the store keeps its current value; for
            // example, stored A=Yes with controls A and B sets A to Yes and leaves B unchanged.
            foreach (PrivacyOnboardingConfigurationOption configurationOption in PrivacyOnboardingControl.ConfigurationOptions)
            {
                if (IsUnderAge)
                {
                    configurationOption.Value = PrivacyOnboardingConfigurationOptionValue.No;
                }
                else if (privacyOnboarding.ConfigurationOptions.Length == 0 &&
                    CountryCode == CountryCodes.UNITED_STATES)
                {
                    configurationOption.Value = PrivacyOnboardingConfigurationOptionValue.Yes;
                }
                else
                {
                    foreach (PrivacyOnboardingConfigurationOptionModel configurationOptionModel in privacyOnboarding.ConfigurationOptions)
                    {
                        if (configurationOption.Name == configurationOptionModel.Name)
                        {
                            configurationOption.Value = configurationOptionModel.Value;
                        }
                    }
                }
            }

            if (skipOnboarding)
            {
                ViewState = PrivacyOnboardingViewState.Skip;
                PrivacyEvents.RaisePrivacyViewChangedEvent(PrivacyViewChangedEventArgs.Create(ViewState));
            }
            else
            {
                // Without skipping, UpdateState picks Information or Configuration, and the
                // resulting view is announced.
                UpdateState();
                PrivacyEvents.RaisePrivacyViewChangedEvent(PrivacyViewChangedEventArgs.Create(ViewState));
            }
        }

        private void UpdateState()
        {
            // The Onboarding source shows the notice unless the configuration page is already
            // open. Any other source, or an open configuration page, shows Configuration and
            // recomputes the accept button.
            if (DisplaySource == DisplaySource.Onboarding && ViewState != PrivacyOnboardingViewState.Configuration)
            {
                ViewState = PrivacyOnboardingViewState.Information;
            }
            else
            {
                ViewState = PrivacyOnboardingViewState.Configuration;
                bool isConfigurationAcceptButtonEnabled = true;

                for (int index = 0; index < PrivacyOnboardingControl.ConfigurationOptions.Count; index++)
                {
                    PrivacyOnboardingConfigurationOption privacyOnboardingConfigurationOption = PrivacyOnboardingControl.ConfigurationOptions[index];

                    // Accept stays disabled while any option is Unset, so a partial choice
                    // cannot be saved.
                    if (privacyOnboardingConfigurationOption.Value == PrivacyOnboardingConfigurationOptionValue.Unset)
                    {
                        isConfigurationAcceptButtonEnabled = false;
                    }

                    if (privacyOnboardingConfigurationOption.Name == ConfigurationOptionNames.SendDataToUnitedStates)
                    {
                        // Outside China the transfer option is set to Yes and hidden; only for
                        // CountryCodes.CHINA is it shown for the user to decide.
                        if (CountryCode != CountryCodes.CHINA)
                        {
                            privacyOnboardingConfigurationOption.Value = PrivacyOnboardingConfigurationOptionValue.Yes;
                        }

                        privacyOnboardingConfigurationOption.Visibility =
                            CountryCode == CountryCodes.CHINA
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                    }
                }

                // The button is enabled only when no option was Unset at the moment it was checked
                // in the loop above.
                IsConfigurationAcceptButtonEnabled = isConfigurationAcceptButtonEnabled;
            }
        }

        #endregion Private Methods
    }
}
