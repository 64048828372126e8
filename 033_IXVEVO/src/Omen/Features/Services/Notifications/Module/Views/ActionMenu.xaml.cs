using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Views
{
    /// <inheritdoc cref="UserControl" />
    /// <summary>
    /// Interaction logic for ActionMenu.xaml
    /// </summary>
    public partial class ActionMenu : UserControl
    {
        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionMenu" /> class.
        /// </summary>
        public ActionMenu()
        {
            // Loads ActionMenu.xaml; the Menu field stays null until this call returns, so touch
            // it only afterwards.
            InitializeComponent();
        }
    }
}
