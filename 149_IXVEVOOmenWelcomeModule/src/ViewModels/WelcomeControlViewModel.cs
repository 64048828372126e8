namespace IXVEVO.Omen.WelcomeModule.ViewModels
{
    using System;
    using System.Windows;
    using IXVEVO.Omen.Core.UI.Common;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.UI.Common.Events;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Onboarding.Welcome;
    using IXVEVO.Omen.WelcomeModule.Views;
    using IDeviceType = IXVEVO.Omen.WelcomeModule.IDeviceType;
    using DeviceType = IXVEVO.Omen.WelcomeModule.DeviceType;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Ioc;
    using Prism.Mvvm;

    /// <summary>
    /// The welcome control view model.
    /// </summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    public class WelcomeControlViewModel : BindableBase
    {
        private bool _isDone;
        private bool _isGaming;
        private bool _isGeForceNowEnabled;
        private bool _isEntryByGeForceNowNotification;
        private readonly IFeatureToggle _featureToggle;
        private readonly IDeviceType _deviceType;
        private Visibility _welcomeVisibility;
        private Visibility _welcomeViewVisibility;
        private Visibility _welcomeViewGeForceNowVisibility;
        /// <summary>
        /// This field is static but is overwritten by every constructor call, so the most recently
        /// created view model decides which store all instances read from.
        /// </summary>
        private static IOCCCommonStore _dataStore;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="WelcomeControlViewModel" /> class.
        /// </summary>
        public WelcomeControlViewModel()
            : this(FeatureToggle.Instance, new DeviceType(), new OCCCommonStore()) { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="WelcomeControlViewModel" /> class.
        /// </summary>
        /// <param name="featureToggle">The feature toggle.</param>
        /// <param name="deviceType">The device type.</param>
        /// <param name="store">The data store.</param>
        /// <exception cref="System.ArgumentNullException">
        /// featureToggle
        /// or
        /// deviceType
        /// or
        /// store
        /// </exception>
        public WelcomeControlViewModel(IFeatureToggle featureToggle, IDeviceType deviceType, IOCCCommonStore store)
        {
            _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
            _deviceType = deviceType ?? throw new ArgumentNullException(nameof(deviceType));
            _dataStore = store ?? throw new ArgumentNullException(nameof(store));

            // Either gaming line counts as gaming hardware; the value is fixed at construction and
            // never re-read.
            IsGaming = _deviceType.IsOmen || _deviceType.IsPavilionGaming;
            this.LogInfo($"{nameof(WelcomeControl)} IsGaming: {_isGaming}.");

            // Exactly one of the two welcome views is made visible here, and the other is
            // collapsed, so the two visibilities are never both Visible after construction.
            if (_featureToggle.ShouldEnableGFN())
            {
                IsGeForceNowEnabled = true;
                this.LogInfo($"{nameof(WelcomeControl)} Showing Gfn Welcome.");
                // The launch-by-notification flag is only read when GeForce NOW is enabled;
                // otherwise it keeps its default of false.
                IsEntryByGeForceNowNotification = _dataStore.IsLaunchByGeForceNowNotification;
                this.LogInfo($"{nameof(WelcomeControl)} IsLaunchByGeForceNowNotification: {IsEntryByGeForceNowNotification}.");
                WelcomeViewGeForceNowVisibility = Visibility.Visible;
                WelcomeViewVisibility = Visibility.Collapsed;
            }
            else
            {
                this.LogInfo($"{nameof(WelcomeControl)} Showing Old Welcome.");
                WelcomeViewGeForceNowVisibility = Visibility.Collapsed;
                WelcomeViewVisibility = Visibility.Visible;
            }

            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);

            // The handler subscribes to a static event and is never removed, so the event keeps
            // this view model alive and every instance created will run Close on acceptance.
            WelcomeEvents.WelcomeAccepted += OnWelcomeAccepted;
        }

        /// <summary>
        /// Gets the flag if the welcome is visible.
        /// </summary>
        public Visibility WelcomeVisibility
        {
            get => _welcomeVisibility;
            // WelcomeVisibility is never set in the constructor, so it starts at the Visibility
            // default (Visible) until Close collapses it.
            private set => SetProperty(ref _welcomeVisibility, value);
        }

        /// <summary>
        /// Gets the flag if the welcome view is visible.
        /// </summary>
        public Visibility WelcomeViewVisibility
        {
            get => _welcomeViewVisibility;
            private set => SetProperty(ref _welcomeViewVisibility, value);
        }

        /// <summary>
        /// Gets the flag if the GeForce NOW welcome view is visible.
        /// </summary>
        public Visibility WelcomeViewGeForceNowVisibility
        {
            get => _welcomeViewGeForceNowVisibility;
            private set => SetProperty(ref _welcomeViewGeForceNowVisibility, value);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is gaming.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is gaming; otherwise, <c>false</c>.
        /// </value>
        public bool IsGaming
        {
            get => _isGaming;
            set => SetProperty(ref _isGaming, value);
        }

        /// <summary>
        /// Gets the flag to indicate we are done showing the welcome page.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is done; otherwise, <c>false</c>.
        /// </value>
        public bool IsDone
        {
            get => _isDone;
            set => SetProperty(ref _isDone, value);
        }

        /// <summary>
        /// Gets a value indicating whether GeForce NOW is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if GeForce NOW is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsGeForceNowEnabled
        {
            get => _isGeForceNowEnabled;
            set => SetProperty(ref _isGeForceNowEnabled, value);
        }

        /// <summary>
        /// Gets a value indicating whether the app was launched by a GeForce NOW notification.
        /// </summary>
        /// <value>
        /// <c>true</c> if launched by a GeForce NOW notification; otherwise, <c>false</c>.
        /// </value>
        public bool IsEntryByGeForceNowNotification
        {
            get => _isEntryByGeForceNowNotification;
            set => SetProperty(ref _isEntryByGeForceNowNotification, value);
        }

        /// <summary>
        /// Gets the loaded command.
        /// </summary>
        public DelegateCommand LoadedCommand { get; }

        /// <summary>
        /// Gets the unloaded command.
        /// </summary>
        public DelegateCommand UnloadedCommand { get; }

        /// <summary>
        /// Unloadeds the execute.
        /// </summary>
        private void UnloadedExecute()
        {
            this.LogInfo($"{nameof(UnloadedExecute)}");
        }

        /// <summary>
        /// Loadeds the execute.
        /// </summary>
        private void LoadedExecute()
        {
            this.LogInfo($"{nameof(LoadedExecute)}");
        }

        /// <summary>
        /// Occurs when [welcome accepted].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnWelcomeAccepted(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closes the welcome page.
        /// </summary>
        internal void Close()
        {
            // Without a running WPF application, the current thread's dispatcher is used instead,
            // so Close can still run outside the app.
            var dispatcher = Application.Current == null ? System.Windows.Threading.Dispatcher.CurrentDispatcher : Application.Current.Dispatcher;

            if (dispatcher != null)
            {
                // Invoke runs synchronously, so the property changes are finished before the
                // module-done event below is published.
                dispatcher.Invoke(() =>
                {
                    IsDone = true;

                    this.LogInfo($"{nameof(WelcomeControl)} has selected Okay.");

                    WelcomeVisibility = Visibility.Collapsed;
                    // Only the GeForce NOW view is collapsed here; WelcomeViewVisibility is left
                    // as it was, and the whole welcome is hidden through WelcomeVisibility.
                    WelcomeViewGeForceNowVisibility = Visibility.Collapsed;
                });
            }

            // This is published even when no dispatcher was found, so the next step is always
            // signalled, whether or not the view state changed.
            EntireRegionModuleDoneEvent.Instance.Publish();
        }
    }
}
