using System.Windows.Controls;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    ///     Interaction logic for BoostNotification.xaml
    /// </summary>
    public partial class BoostNotification : UserControl
    {
        public BoostNotification()
        {
            // Loads the BoostNotification.xaml layout; nothing else is set up here.
            InitializeComponent();
        }
    }
}
