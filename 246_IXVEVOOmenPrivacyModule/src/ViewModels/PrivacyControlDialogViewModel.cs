/*
 * A dialog view model for privacy settings that closes itself when the privacy flow reports a
 * save. The constructor gets the country code and subscribes to the static PrivacyViewChanged
 * event. Dispose removes that subscription, and it must run, or the static event keeps this
 * instance reachable and still closing dialogs. When the view loads, the settings view is tracked
 * only if privacy permission has been granted.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Onboarding.Privacy.Events;
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;
using static IXVEVO.Omen.Onboarding.Privacy.Events.PrivacyEvents;

namespace IXVEVO.Omen.PrivacyModule.ViewModels
{
    public class PrivacyControlDialogViewModel : DialogAwareBindableBase, IRegionMemberLifetime, IDisposable
    {
        private readonly IConsentDataStore _consentDataStore;
        private readonly IFeatureToggle _featureToggle;


        private string _countryCode;
        public string CountryCode
        {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }

        public PrivacyControlDialogViewModel(IFeatureToggle featureToggle) : this(featureToggle, new ConsentDataStore())
        {
        }


        public PrivacyControlDialogViewModel(IFeatureToggle featureToggle, IConsentDataStore consentDataStore)
        {
            // A null consent store throws at once, while a null feature toggle falls back to the
            // shared FeatureToggle.Instance.
            _consentDataStore = consentDataStore ?? throw new ArgumentNullException(nameof(consentDataStore));
            // Reads the listener singleton only for that access; the returned value itself is not
            // used.
            var tempHack = ConsentChangesListener.Instance;
            _featureToggle = featureToggle ?? FeatureToggle.Instance;
            var task = _featureToggle.GetCountryCodeAsync();
            // Result blocks the constructing thread until the country code task finishes. A
            // failure in the task surfaces here wrapped in an AggregateException.
            CountryCode = task.Result;

            LoadedCommand = new DelegateCommand(LoadedExecute);

            PrivacyEvents.PrivacyViewChanged += OnPrivacyViewChanged;
        }

        /// <summary>
        /// False tells Prism to remove this view from its region once it is deactivated.
        /// </summary>
        public bool KeepAlive => false;

        public override event Action<IDialogResult> RequestClose;

        public DelegateCommand LoadedCommand { get; }
        public DelegateCommand UnloadedCommand { get; }


        public override void OnDialogOpened(IDialogParameters parameters)
        {
        }

        private void CloseDialog()
        {
            // Does nothing if no one has subscribed to RequestClose, and otherwise closes with an
            // empty result.
            RequestClose?.Invoke(new DialogResult());
        }

        private void LoadedExecute()
        {
            if (_consentDataStore.PrivacyPermissionGranted)
            {
                ModuleAnalyticsBase.TrackView("NA", "/privacy_settings").ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        private void OnPrivacyViewChanged(object sender,
            PrivacyViewChangedEventArgs privacyViewChangedEventArgs)
        {
            // Only SaveAndExit and SaveAndContinue close the dialog; every other view state leaves
            // it open.
            if (privacyViewChangedEventArgs.ViewState == Onboarding.Privacy.Enums.PrivacyOnboardingViewState.SaveAndExit ||
                privacyViewChangedEventArgs.ViewState == Onboarding.Privacy.Enums.PrivacyOnboardingViewState.SaveAndContinue)
            {
                CloseDialog();
            }
        }

        #region IDisposable Support

        /// <summary>
        ///     Dispose the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // The handler is removed whatever isDisposing is. Removing a handler that is not
            // attached does nothing, so calling Dispose again does no harm.
            PrivacyEvents.PrivacyViewChanged -= OnPrivacyViewChanged;
        }

        #endregion IDisposable Support
    }
}
