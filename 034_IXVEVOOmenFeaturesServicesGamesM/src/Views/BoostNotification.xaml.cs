/*
 * Code-behind for a boost notification view that moves keyboard focus to its
 * BoostNotificationControl on each BoostNotificationEvent published through the shared static
 * EventAggregator.
 */
using static IXVEVO.Omen.Core.Common.Events.Mediator; // EventAggregator
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    /// <summary>
    /// Interaction logic for BoostNotification.xaml
    /// </summary>
    public partial class BoostNotification : UserControl
    {
        public BoostNotification()
        {
            InitializeComponent();
            // Each constructed instance adds its own subscription.
            EventAggregator.GetEvent<BoostNotificationEvent>().Subscribe(OnBoostNotificationEvent);
        }

        /// <summary>
        /// The App payload is ignored; the only effect is the focus change.
        /// </summary>
        private void OnBoostNotificationEvent(Common.GameList.App  app)
        {
            BoostNotificationControl.Focus();
        }
    }
}
