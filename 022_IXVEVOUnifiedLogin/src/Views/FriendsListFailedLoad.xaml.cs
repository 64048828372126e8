/*
 * Code-behind for the view shown when the friends list fails to load; it only loads its XAML.
 */
using System.Windows.Controls;
using IXVEVO.UnifiedLogin.ViewModels;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsListFailedLoad.xaml
    /// </summary>
    public partial class FriendsListFailedLoad : UserControl
    {
        public FriendsListFailedLoad()
        {
            InitializeComponent();
        }
    }
}
