/*
 * Chooses which sign-in screen a region shows and finishes the login flow afterwards.
 * NavigateToSignControl reads a root setting once, caches it for the whole process, and sends the
 * region to either "PrimeLogin" or "SignIn", tagging the request with the control that asked for
 * it. FinishLoginAsync runs synchronously: it always publishes the return-home event, publishes
 * login completion only when the user is authenticated, and then clears the sign-up flag in a
 * shared store.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.ViewModels;
using IXVEVO.Omen.Logger;
using Prism.Events;
using Prism.Regions;
using Mediator = IXVEVO.Omen.Core.Common.Events.Mediator;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module
{
    public static class LoginNavigation
    {
        private static readonly object _lock = new object();

        private static readonly string IN_MODULE_LOGIN = "InModuleLogin";
        /// <summary>
        /// Null means the setting has not been read yet; once set, the value is kept for the life
        /// of the process.
        /// </summary>
        private static bool? _enbleInModuelLogin;
        private static bool EnableInModuleLogin {
            get { 
                // The outer check skips the lock after the first read; the inner check covers a
                // thread that waited on the lock while another thread filled the value.
                if (_enbleInModuelLogin == null)
                {
                    lock (_lock)
                    {
                        if (_enbleInModuelLogin == null)
                        {
                            // Only a stored value of exactly 1 turns the feature on. For example,
                            // 1 gives true, while 0, 2 or a missing key all give false.
                            if (OmenCommandCenterSettingsProvider.TryGetValueFromRoot(IN_MODULE_LOGIN, out int value) && value == 1)
                            {
                                _enbleInModuelLogin = value == 1;
                            }
                            else 
                            {
                                _enbleInModuelLogin = false;
                            }
                        }
                    }
                }
                // Both branches above assign a value, so the cast never sees null here.
                return (bool)_enbleInModuelLogin;
            }
        }

        /// <summary>
        /// Shared by every caller; FinishLoginAsync resets its IsSignUp flag.
        /// </summary>
        private static readonly OCCCommonStore _store = new OCCCommonStore();

        public static void NavigateToSignControl(IRegionManager regionManager, string controlName, string regionName = "FeatureRegion")
        {
            var navigationParameters = new NavigationParameters
            {
                { "InitiatingControl", controlName }
            };

            if (EnableInModuleLogin)
            {
                OMENEventSource.Log.Info("Navigating to prime login");
                // The hide-back-button key is added with an empty string as its value.
                navigationParameters.Add(PrimeLoginViewModel.HIDE_BACK_BUTTON_NAVIGATION_KEY, string.Empty);
                regionManager.RequestNavigate(regionName, "PrimeLogin", navigationParameters);
            }
            else 
            {
                regionManager.RequestNavigate(regionName, "SignIn", navigationParameters);
            }
        }

        public static void FinishLoginAsync(IEventAggregator eventAggregator, string initiatingControl)
        {
            var authProvider = new OCCAuthProvider();
            // Published on Mediator's aggregator, not on the eventAggregator argument, and before
            // the authentication check, so the return home happens whether or not the login
            // succeeded.
            Mediator.EventAggregator.GetEvent<NavigateToHomeFromLogin>().Publish("signUp");
            OMENEventSource.Log.Info($"Login Completed Callback with status: {authProvider.IsAuthenticated}");
            if (authProvider.IsAuthenticated)
            {
                eventAggregator.GetEvent<OCCLoginCompletedEvent>().Publish(new OccLoginCompletedEventyPayload { Success = authProvider.IsAuthenticated, InitiatingControl = initiatingControl });
            }
            // Reset whatever the login outcome was.
            _store.IsSignUp = false;
        }
    }
}
