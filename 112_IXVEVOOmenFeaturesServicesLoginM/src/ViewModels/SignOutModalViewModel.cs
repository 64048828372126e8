/*
 * Backs the sign-out confirmation modal. Before logging out it checks that at least one logout
 * port is free; if none is, it closes the modal and shows an error dialog instead. Logout actions
 * run on the thread pool, and the modal closes once they finish. When not constructed for tests it
 * also listens once for LoginAnalyticsEvent to track the sign-out.
 */
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Features.Services.Login.Modal.Events;
using Constants = IXVEVO.Omen.Features.Services.Login.Modal.Constants;

namespace IXVEVO.Omen.Features.Services.Login.Modal.ViewModels
{
    public class SignOutModalViewModel : BindableBase, INavigationAware
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ILogoutUtilities _logoutUtilities;
        private readonly IOCCCommonStore _store;
        private readonly IDialogService _dialogService;

        public string BTN_Cancel { get; }
        public string BTN_SignOut { get; }
        public string SignOut_prompt_1 { get; }
        public string SignOut_prompt_2 { get; }

        public DelegateCommand CloseModal { get; set; }

        public DelegateCommand LogoutCommand { get; set; }

        /// <summary>
        /// Chains to the internal constructor with concrete store and logout utilities and test set
        /// to false. Only this constructor assigns LogoutCommand.
        /// </summary>
        public SignOutModalViewModel(IEventAggregator eventAggregator, IDialogService dialogService):this(new CloudApi(new OCCAuthProvider(), new OCCCommonStore()), new OCCCommonStore(), LogoutUtilitiesHolder.Instance, eventAggregator, FeatureToggle.Instance, dialogService, false)
        {
            LogoutCommand = new DelegateCommand(LogoutExecuteAsync);
        }

        internal SignOutModalViewModel(ICloudApi omenCloudAPI, IOCCCommonStore store, ILogoutUtilities logoutUtilities, IEventAggregator eventAggregator, IFeatureToggle featureToggle, IDialogService dialogService, bool test)
        {
            _eventAggregator = eventAggregator;
            BTN_Cancel = Core.UI.Common.Properties.Resources.Text_Cancel_UpperCase;
            BTN_SignOut = Properties.Resources.Text_Sign_Out.ToUpper();
            SignOut_prompt_1 = Properties.Resources.SignOutTopText;
            SignOut_prompt_2 = Properties.Resources.UnifiedSignOutBottomText;
            CloseModal = new DelegateCommand(CloseModalAction);
            _store = store;
            _logoutUtilities = logoutUtilities;
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            // With test true, the analytics subscription is skipped, so AnalyticsEventHandler
            // never runs.
            if (!test)
            {
                _eventAggregator.GetEvent<LoginAnalyticsEvent>().Unsubscribe(AnalyticsEventHandler);
                _eventAggregator.GetEvent<LoginAnalyticsEvent>().Subscribe(AnalyticsEventHandler, ThreadOption.UIThread);
            }
        }

        public void CloseModalAction()
        {
            _eventAggregator.GetEvent<CloseCommonModalEvent>().Publish();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
           
        }

        public bool IsNavigationTarget(NavigationContext navigationContext) { return true;}
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        /// <summary>
        /// Returns true as soon as any port in Constants.LogoutPorts has no active TCP listener,
        /// and false only when every listed port is in use. With an empty port list the method
        /// returns true, and a duplicate port in the list makes Dictionary.Add throw.
        /// </summary>
        public bool PortChecker()
        {
            bool result = true;

            Dictionary<int, int> ports = new Dictionary<int, int>();
         
            foreach (int port in Constants.LogoutPorts)
            {
                ports.Add(port, 0);
            }

            // Port numbers are matched against all active TCP listeners on the machine, on any
            // local address.
            IPEndPoint[] ipListeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            foreach (var portStatus in ipListeners)
            {
                if (ports.ContainsKey(portStatus.Port))
                {
                    ports[portStatus.Port] = 1;
                }
            }

            // Example: with ports A and B where only A is listened on, B has value 0, so the loop
            // sets true and stops.
            foreach (var port in ports)
            {
                if (port.Value == 0)
                {
                    result = true;
                    break;
                }
                else
                {
                    result = false;
                }
            }
            // On failure the sign-out modal is closed first, then the unavailable-ports error is
            // shown in "BaseModalView".
            if(result == false)
            {
                CloseModalAction();
                var parameters = new DialogParameters
                    {
                            { "ErrorMessage", Properties.Resources.LoginUnavailablePorts },
                            { "ViewEnum", Utilities.LoginModalEnum.ErrorModal }
                    };
                _dialogService.ShowDialog("BaseModalView", parameters, null);
            }
            return result;

        }


        /// <summary>
        /// Bound to LogoutCommand. When PortChecker fails, the error dialog has already been shown,
        /// so this only logs and returns.
        /// </summary>
        internal virtual async void LogoutExecuteAsync()
        {
            this.LogInfo("clicked logout");

            // port checker
            if (!PortChecker())
            {
                this.LogInfo("SignOutModalViewModel PortChecker returning");
                return;
            }

            this.LogInfo("SignOutModalViewModel Initiating Logout Helper");
            await LogoutExecuteHelper();
            return;
        }

        /// <summary>
        /// LogoutActions runs off the UI thread; the modal is closed only after it completes, on
        /// the context the await resumed on.
        /// </summary>
        internal virtual async Task LogoutExecuteHelper()
        {
            
                await Task.Run(() =>
                {
                    _logoutUtilities.LogoutActions(_store);
                });
            
            CloseModalAction();
        }

        /// <summary>
        /// Unsubscribes before tracking, so only the first LoginAnalyticsEvent after construction
        /// is sent as a sign-out.
        /// </summary>
        private void AnalyticsEventHandler(string analyticsData)
        {
            _eventAggregator.GetEvent<LoginAnalyticsEvent>().Unsubscribe(AnalyticsEventHandler);
            LoginModalAnalytics.LoginModalAnalyticsCalls.TrackSignOut(analyticsData).ConfigureAwait(false);
        }
    }
}
