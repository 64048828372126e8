namespace IXVEVO.Omen.NotificationModule.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for Notifications.xaml
    /// </summary>
    public partial class Notifications : UserControl
    {
        /// <summary>
        /// Builds the list and sound icon from Notifications.xaml.
        /// </summary>
        public Notifications()
        {
            this.InitializeComponent();
        }
    }
}
