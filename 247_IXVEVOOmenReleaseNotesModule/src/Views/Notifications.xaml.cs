using System.Windows.Controls;

namespace IXVEVO.Omen.ReleaseNotesModule.Views
{
    /// <summary>
    /// Interaction logic for Notifications.xaml
    /// </summary>
    public partial class Notifications : UserControl
    {
        /// <summary>
        /// DataContext and the Loaded command binding are both set up in the XAML.
        /// </summary>
        public Notifications()
        {
            InitializeComponent();
        }
    }
}
