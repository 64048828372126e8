/*
 * Code-behind for an invite modal; it only loads its XAML, leaving layout and behaviour to the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendSocialInviteModal.xaml
    /// </summary>
    public partial class FriendSocialInviteModal
    {
        public FriendSocialInviteModal()
        {
            InitializeComponent();
        }
    }
    
}
