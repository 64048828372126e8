/*
 * Shows or hides the control whenever ChangeBoostNotificationBgVisibilityEvent is published on the
 * shared Prism aggregator, and starts it hidden.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.OmenCommandCenterBackground.Events;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Views
{
    public partial class BoostNotificationControl : UserControl
    {
        public BoostNotificationControl()
        {
            InitializeComponent();

            var eventAggregator = Mediator.EventAggregator;

            eventAggregator.GetEvent<ChangeBoostNotificationBgVisibilityEvent>()
                .Subscribe(OnBgVisibilityChanged, ThreadOption.UIThread);

            // Hidden until the first event says otherwise.
            OnBgVisibilityChanged(false);
        }

        public void OnBgVisibilityChanged(bool shouldBeVisible)
        {
            // Hidden keeps the layout space, unlike Collapsed, and the dispatcher call also covers
            // direct calls from non-UI threads.
            Application.Current.Dispatcher.Invoke(() => Visibility = shouldBeVisible ? Visibility.Visible : Visibility.Hidden);
        }
    }
}
