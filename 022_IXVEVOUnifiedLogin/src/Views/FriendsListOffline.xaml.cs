using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsListOffline.xaml
    /// </summary>
    public partial class FriendsListOffline : UserControl
    {
        /// <summary>
        /// Shown when the friends list cannot be reached offline; behaviour is in XAML.
        /// </summary>
        public FriendsListOffline()
        {
            InitializeComponent();
        }
    }
}
