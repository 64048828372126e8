using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Views
{
    /// <inheritdoc cref="UserControl" />
    /// <summary>
    /// Interaction logic for Notifications.xaml
    /// </summary>
    public partial class Notifications : UserControl
    {
        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="Notifications" /> class.
        /// </summary>
        public Notifications()
        {
            // Loads Notifications.xaml; NotificationsList stays null until this call returns, so
            // touch it only afterwards.
            InitializeComponent();
        }
    }
}
