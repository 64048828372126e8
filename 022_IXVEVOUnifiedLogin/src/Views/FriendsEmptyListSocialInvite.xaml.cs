/*
 * Code-behind for the empty friends list with social invite; it only loads its XAML, leaving
 * everything else to markup.
 */
using System.Windows.Controls;
using IXVEVO.UnifiedLogin.ViewModels;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsEmptyListSocialInvite.xaml
    /// </summary>
    public partial class FriendsEmptyListSocialInvite : UserControl
    {
        public FriendsEmptyListSocialInvite()
        {
            InitializeComponent();
        }
    }
}
