/*
 * Code-behind that loads the control's XAML and binds it to a new BoostNotificationViewModel.
 */
using IXVEVO.Omen.OmenCommandCenterBackground.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Views
{
    public partial class BoostNotification : UserControl
    {
        public BoostNotification()
        {
            InitializeComponent();

            DataContext = new BoostNotificationViewModel();
        }
    }
}
