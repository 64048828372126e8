/*
 * Code-behind for a ScaledDialog whose constructor only runs InitializeComponent, leaving content
 * and bindings to its XAML.
 */
using IXVEVO.UnifiedLogin;
using IXVEVO.UnifiedLogin.DPI;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for SocialContactInviteModal.xaml
    /// </summary>
    public partial class SocialContactInviteModal : ScaledDialog
    {
        public SocialContactInviteModal()
        {
            InitializeComponent();
        }
    }
}
