/*
 * Shows or hides the incoming-call background control whenever ChangeIncomingBgVisibilityEvent is
 * published on the shared Prism aggregator, and starts it hidden.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Views
{
    public partial class IncomingCallControl : UserControl
    {
        public IncomingCallControl()
        {
            InitializeComponent();

            var eventAggregator = Mediator.EventAggregator;

            // ThreadOption.UIThread makes Prism deliver the event on the UI thread.
            eventAggregator.GetEvent<ChangeIncomingBgVisibilityEvent>()
                .Subscribe(OnBgVisibilityChanged, ThreadOption.UIThread);

            OnBgVisibilityChanged(false);
        }

        public void OnBgVisibilityChanged(bool shouldBeVisible)
        {
            // The dispatcher call keeps direct calls from other threads valid, and Hidden keeps
            // the control's layout space.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Visibility = shouldBeVisible ? Visibility.Visible : Visibility.Hidden;
            });
        }
    }
}
