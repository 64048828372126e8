/*
 * Controls which profile panels show. Panel height and delete-account visibility are fixed at
 * construction from feature toggles, while change-password visibility follows identity-provider
 * events on the app-wide mediator. Navigating here fills the details region with AccountPanelView,
 * whose load publishes the identity provider this class listens for.
 */
using System.Diagnostics;
using System.Windows;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Features.Services.Login.Management.Events;

namespace IXVEVO.Omen.Features.Services.Login.Management.ViewModels
{
    public class ProfileViewV3ViewModel : BindableBase, INavigationAware
    {
        private readonly IRegionManager _regionManager;
        private readonly IFeatureToggle _featureToggle;
        private readonly IEventAggregator _mediatorEventAggregator;

        public string PanelHeight { get; }

        public Visibility IsChangePasswordEnabled
        {
            get => _isChangePasswordEnabled;
            set => SetProperty(ref _isChangePasswordEnabled, value);
        }

        public Visibility IsDeleteAccountEnabled
        {
            get
            {
                // Each get and set logs the calling method's name, taken from the stack frame one
                // level up, along with the flag value.
                var stackFrame = new StackFrame(1, true);
                CoreUtilitiesLogger.LogInfo($"IsDeleteAccountEnabled get for stack: {stackFrame.GetMethod().Name}, DeleteFlag:{_isDeleteAccountEnabled}");
                return _isDeleteAccountEnabled;
            }
            set
            {
                var stackFrame = new StackFrame(1, true);
                CoreUtilitiesLogger.LogInfo($"IsDeleteAccountEnabled set for stack: {stackFrame.GetMethod().Name}, DeleteFlag:{value}");
                SetProperty(ref _isDeleteAccountEnabled, value);
            }
        }

        /// <summary>
        /// Both panels start hidden; change password stays hidden until an identity-provider event
        /// arrives.
        /// </summary>
        private Visibility _isChangePasswordEnabled = Visibility.Collapsed;
        private Visibility _isDeleteAccountEnabled = Visibility.Collapsed;

        public ProfileViewV3ViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
            // Uses the singleton toggle and the mediator aggregator rather than injected ones, so
            // it shares the aggregator AccountPanelViewModel publishes on.
            _featureToggle = FeatureToggle.Instance;
            _mediatorEventAggregator = Mediator.EventAggregator;

            // Unsubscribing first prevents a second registration of this handler on the shared
            // aggregator; UIThread delivers events on the UI thread, where the Visibility change
            // is raised.
            _mediatorEventAggregator.GetEvent<AccountIdentityProviderChanged>().Unsubscribe(HandleAccountIdentityProviderChanged);
            _mediatorEventAggregator.GetEvent<AccountIdentityProviderChanged>().Subscribe(HandleAccountIdentityProviderChanged, ThreadOption.UIThread);

            // Example: with only the gamertag feature on, height is "Auto"; with neither avatar
            // nor gamertag on, it is the fixed "430".
            if (_featureToggle.ShouldEnableAvatar() || _featureToggle.ShouldEnableGamertag())
            {
                PanelHeight = "Auto";
            }
            else
            {
                PanelHeight = "430";
            }
            IsDeleteAccountEnabled = _featureToggle.ShouldEnableDeleteAccount() ? Visibility.Visible : Visibility.Collapsed;
        }

        private void HandleAccountIdentityProviderChanged(string identityProvider)
        {
            // Exact match, case-sensitive: change password is shown only for the "welvavel" provider;
            // any other value, or empty, hides it.
            if (identityProvider == "welvavel")
            {
                IsChangePasswordEnabled = Visibility.Visible;
            }
            else
            {
                IsChangePasswordEnabled = Visibility.Collapsed;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext) => true;
        /// <summary>
        /// Leaving needs no cleanup here, and the subscription stays registered on the shared
        /// aggregator.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Every arrival shows AccountPanelView in the details region, and that panel's load
            // then raises the identity-provider event.
            _regionManager.RequestNavigate("AccountManagementDetailsRegion", "AccountPanelView");
        }
    }
}
