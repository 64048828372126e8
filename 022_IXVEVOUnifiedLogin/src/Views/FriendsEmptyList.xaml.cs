/*
 * Code-behind for the empty friends list view; it only loads its XAML, leaving everything else to
 * markup.
 */
using System.Windows.Controls;
using IXVEVO.UnifiedLogin.ViewModels;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsEmptyList.xaml
    /// </summary>
    public partial class FriendsEmptyList : UserControl
    {
        public FriendsEmptyList()
        {
            InitializeComponent();
        }
    }
}
