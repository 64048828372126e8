/*
 * Shows an error overlay while Networking.IsInternetAvailable reports no connection and hides it
 * once the connection is back. The view's Loaded command subscribes to NetworkStatusChangedEvent
 * on the UI thread, and Unloaded removes that subscription. The overlay closing because the
 * network returned, or the user dismissing it, raises the static MsgDismissed event.
 */
using IXVEVO.Omen.Core.Common.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class ErrorOverlayViewModel : BindableBase
    {
        private const int MsgDismissDelay = 200;

        /// <summary>
        /// Static, so listeners receive dismissals from every instance, and the sender tells which
        /// one raised it.
        /// </summary>
        public static event EventHandler MsgDismissed;
        private SubscriptionToken subTokenForNetWorkStatusChange;

        public DelegateCommand DismissErrorCommand { get; set; }
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        public DelegateCommand RefreshCommand { get; set; }

        /// <summary>
        /// Taken from the shared Mediator aggregator when the instance is created, so Subscribe and
        /// Unsubscribe act on the same event object.
        /// </summary>
        NetworkStatusChangedEvent StatusChangedEvent = Core.Common.Events.Mediator.EventAggregator.GetEvent<NetworkStatusChangedEvent>();
        private Visibility _ErrorVisibility = Visibility.Collapsed;

        public ErrorOverlayViewModel()
        {
            this.DismissErrorCommand = new DelegateCommand(DismissErrorExecute);
            this.LoadedCommand = new DelegateCommand(LoadedExecute);
            this.UnloadedCommand = new DelegateCommand(UnloadedExecute);
            this.RefreshCommand = new DelegateCommand(this.NetworkStatusChanged);
        }

        public Visibility ErrorVisibility
        {
            get { return _ErrorVisibility; }
            set { SetProperty(ref _ErrorVisibility, value); }
        }

        private void UnloadedExecute()
        {
            StatusChangedEvent.Unsubscribe(subTokenForNetWorkStatusChange);
        }

        private void LoadedExecute()
        {
            // Checks the state once right away. Passing false shows or hides the overlay without
            // raising MsgDismissed, because nothing was dismissed yet.
            subTokenForNetWorkStatusChange = StatusChangedEvent.Subscribe(() => HandleNetworkStatusChanged(), ThreadOption.UIThread);
            HandleNetworkStatusChanged(false);
        }

        private void NetworkStatusChanged()
        {
            this.HandleNetworkStatusChanged();
        }

        /// <summary>
        /// The overlay's visibility follows the current connection state. MsgDismissed is raised
        /// only when online and sendDismissed is true, which is the case for network events and
        /// RefreshCommand.
        /// </summary>
        private void HandleNetworkStatusChanged(bool sendDismissed = true)
        {
            if (IXVEVO.UnifiedLogin.Utilities.Networking.IsInternetAvailable)
            {
                ErrorVisibility = Visibility.Collapsed;
                if (sendDismissed)
                {
                    MsgDismissed?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                this.ErrorVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hides the overlay and raises MsgDismissed whatever the connection state is.
        /// </summary>
        private void DismissErrorExecute()
        {
            this.ErrorVisibility = Visibility.Collapsed;
            MsgDismissed?.Invoke(this, EventArgs.Empty);
        }

    }
}
