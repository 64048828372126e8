/*
 * Holds the welcome screen's state and picks which of two welcome views to show. The constructor
 * derives the gaming flag from the device type. When the feature toggle enables GeForce NOW, it
 * shows that view and reads the launch-by-notification flag from the store; otherwise it shows the
 * older view. The visibility setters are private, so those values change only in the constructor
 * and in Close. Close runs when the static WelcomeEvents.WelcomeAccepted event fires: it updates
 * state on a UI dispatcher, then announces that the region's module is done.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Events;
using IXVEVO.Omen.Features.Services.Onboarding.Welcome.Module.Views;
using IXVEVO.Omen.Onboarding.Welcome;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Onboarding.Welcome.Module.ViewModels
{
    public class WelcomeControlViewModel : BindableBase
    {
        private bool _isDone;
        private bool _isGaming;

        private bool _isGeForceNowEnabled;
        private bool _isEntryByGeForceNowNotification;
        /// <summary>
        /// Never set before Close, so it starts at the enum default, Visibility.Visible.
        /// </summary>
        private Visibility _welcomeVisibility;
        private Visibility _welcomeViewVisibility;
        private Visibility _welcomeViewGeForceNowVisibility;
        private readonly IFeatureToggle _featureToggle;
        private readonly IDeviceType _deviceType;

        /// <summary>
        /// Static, so every construction overwrites it and all instances share the store passed
        /// most recently.
        /// </summary>
        private static IOCCCommonStore _dataStore;

        public Visibility WelcomeVisibility
        {
            get => _welcomeVisibility;
            private set => SetProperty(ref _welcomeVisibility, value);
        }

        public Visibility WelcomeViewVisibility
        {
            get => _welcomeViewVisibility;
            private set => SetProperty(ref _welcomeViewVisibility, value);
        }

        public Visibility WelcomeViewGeForceNowVisibility
        {
            get => _welcomeViewGeForceNowVisibility;
            private set => SetProperty(ref _welcomeViewGeForceNowVisibility, value);
        }

        public bool IsGaming
        {
            get => _isGaming;
            set => SetProperty(ref _isGaming, value);
        }

        public bool IsDone
        {
            get => _isDone;
            set => SetProperty(ref _isDone, value);
        }

        public bool IsGeForceNowEnabled
        {
            get => _isGeForceNowEnabled;
            set => SetProperty(ref _isGeForceNowEnabled, value);
        }
        public bool IsEntryByGeForceNowNotification
        {
            get => _isEntryByGeForceNowNotification;
            set => SetProperty(ref _isEntryByGeForceNowNotification, value);
        }

        public DelegateCommand LoadedCommand { get; }
        public DelegateCommand UnloadedCommand { get; }

        /// <summary>
        /// Builds the view model with default dependencies: the shared FeatureToggle instance, a
        /// DeviceType backed by DeviceModel, and a new OCCCommonStore.
        /// </summary>
        public WelcomeControlViewModel()
            : this(FeatureToggle.Instance, new DeviceType(), new OCCCommonStore())
        {
        }

        public WelcomeControlViewModel(IFeatureToggle featureToggle, IDeviceType deviceType, IOCCCommonStore store)
        {
            _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
            _deviceType = deviceType ?? throw new ArgumentNullException(nameof(deviceType));
            _dataStore = store ?? throw new ArgumentNullException(nameof(store));

            // Either flag is enough. An Omen device gives true, and so does a Pavilion Gaming
            // device; a device with neither flag gives false.
            IsGaming = _deviceType.IsOmen || _deviceType.IsPavilionGaming;
            this.LogInfo($"{nameof(WelcomeControl)} IsGaming: {_isGaming}.");

            // The two branches set the two view visibilities to opposite values, so exactly one
            // welcome view starts visible. The store is read only on the GeForce NOW path.
            if (_featureToggle.ShouldEnableGFN())
            {
                IsGeForceNowEnabled = true;
                this.LogInfo($"{nameof(WelcomeControl)} Showing Gfn Welcome.");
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

            // The handler is attached to a static event, so each constructed instance runs Close
            // when the welcome is accepted.
            WelcomeEvents.WelcomeAccepted += OnWelcomeAccepted;
        }

        void UnloadedExecute()
        {
            this.LogInfo("UnloadedExecute");
        }

        void LoadedExecute()
        {
            // Publishes false on PrimeBarVisibilityEvent each time the view loads.
            Mediator.EventAggregator.Publish<PrimeBarVisibilityEvent, bool>(false);
            this.LogInfo("LoadedExecute");
        }

        void OnWelcomeAccepted(object sender, EventArgs e)
        {
            Close();
        }

        internal void Close()
        {
            // Application.Current can be null outside a running WPF application. In that case the
            // calling thread's dispatcher is used instead.
            var dispatcher = Application.Current == null ? Dispatcher.CurrentDispatcher : Application.Current.Dispatcher;
            // Invoke is synchronous, so the property changes finish before the done event below is
            // published.
            dispatcher?.Invoke(() =>
            {
                IsDone = true;
                this.LogInfo($"{nameof(WelcomeControl)} has selected Okay.");
                WelcomeVisibility = Visibility.Collapsed;
                // WelcomeViewVisibility is left unchanged here. Collapsing WelcomeVisibility is
                // what hides the whole control.
                WelcomeViewGeForceNowVisibility = Visibility.Collapsed;
            });
            // Published on the calling thread, after the dispatcher work has returned.
            OmenPubSubEventBase<EntireRegionModuleDoneEvent>.Instance.Publish();
        }
    }
}
