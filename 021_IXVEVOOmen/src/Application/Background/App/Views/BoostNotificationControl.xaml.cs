/*
 * Shows or hides the notification host when ChangeBoostNotificationBgVisibilityEvent fires, and it
 * starts hidden. Prism delivers the event on the UI thread, and the handler also passes the change
 * through the application dispatcher.
 */
using static IXVEVO.Omen.Core.Common.Events.Mediator; // EventAggregator
using IXVEVO.Omen.Application.Background.App.Events; // ChangeBoostNotificationBgVisibilityEvent
using System.Windows;
using System.Windows.Controls;


namespace IXVEVO.Omen.Application.Background.App.Views
{
	public partial class BoostNotificationControl : UserControl
	{
		public BoostNotificationControl()
		{
			InitializeComponent();

			EventAggregator.GetEvent<ChangeBoostNotificationBgVisibilityEvent>()
				.Subscribe(OnBgVisibilityChanged,Prism.Events.ThreadOption.UIThread);
			OnBgVisibilityChanged(false);
		}

		public void OnBgVisibilityChanged(bool shouldBeVisible)
		{
			// Hidden keeps the control's layout space, unlike Collapsed.
			System.Windows.Application.Current.Dispatcher.Invoke(() => Visibility = shouldBeVisible ? Visibility.Visible : Visibility.Hidden);
		}

	}
}
