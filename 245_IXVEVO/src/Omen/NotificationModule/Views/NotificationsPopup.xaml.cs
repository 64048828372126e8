/*
 * Notifications popup control that loads its XAML layout, then creates its own view model and sets
 * it as the data context.
 */
using IXVEVO.Omen.NotificationModule.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.NotificationModule.Views
{
    /// <summary>
    /// Interaction logic for NotificationsPopup.xaml
    /// </summary>
    public partial class NotificationsPopup : UserControl
    {
        public NotificationsPopup()
        {
            InitializeComponent();

            DataContext = new NotificationsPopupViewModel();
        }
    }
}
