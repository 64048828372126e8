using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Views
{
    /// <inheritdoc cref="UserControl" />
    /// <summary>
    /// Interaction logic for NotificationShellContent.xaml
    /// </summary>
    public partial class NotificationShellContent : UserControl
    {
        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationShellContent" /> class.
        /// </summary>
        public NotificationShellContent()
        {
            // Loads NotificationShellContent.xaml, which declares no child elements, so this
            // control shows nothing by itself.
            InitializeComponent();
        }
    }
}
