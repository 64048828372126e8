/*
 * Backs a logout button: its command logs the click and then runs the logout actions against a
 * common store on a worker thread. When not in test mode, it also forwards login analytics events
 * to a sign-out tracking call on the UI thread.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Views;
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class LogoutControlViewModel : BindableBase
    {
        private readonly ILogoutUtilities logoutUtilities;
        private readonly IOCCCommonStore store;
        private readonly IEventAggregator _eventAggregator;

        public DelegateCommand LogoutCommand { get; set; }
        /// <summary>
        /// Chains to the internal constructor with a new store and the shared logout utilities
        /// instance, not in test mode. LogoutCommand is created only here, so the internal
        /// constructor leaves it null.
        /// </summary>
        public LogoutControlViewModel(IEventAggregator eventAggregator)
            : this(new OCCCommonStore(), LogoutUtilitiesHolder.Instance, eventAggregator, false)
        {
            LogoutCommand = new DelegateCommand(LogoutExecuteAsync);
        }

        /// <summary>
        /// When test is true the subscription is skipped, and the aggregator is stored but never
        /// read in this class.
        /// </summary>
        internal LogoutControlViewModel(IOCCCommonStore store, ILogoutUtilities logoutUtilities, IEventAggregator eventAggregator, bool test)
        {
            this.store = store;
            this.logoutUtilities = logoutUtilities;	
            _eventAggregator = eventAggregator;
            if (!test)
            {
                _eventAggregator.GetEvent<LoginAnalyticsEvent>().Subscribe(AnalyticsEventHandler, ThreadOption.UIThread);
            }
        }

        internal virtual async void LogoutExecuteAsync()
        {
            this.LogInfo("clicked logout");
            await LogoutExecuteHelper();
        }
        public virtual async Task LogoutExecuteHelper()
        {
            // Task.Run moves LogoutActions off the calling thread, so the UI stays responsive
            // while it runs.
            await Task.Run(() =>
            {
                this.logoutUtilities.LogoutActions(this.store);
            });
        }

        private void AnalyticsEventHandler(string analyticsData)
        {
            // The returned task is not awaited; tracking continues in the background and its
            // result is ignored here.
            CoreUiCommonAnalytics.TrackSignOutEvent(analyticsData).ConfigureAwait(false);
        }
    }
}
