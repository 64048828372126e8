using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for SignOutModal.xaml
    /// </summary>
    public partial class SignOutModal : UserControl
    {
        /// <summary>
        /// A plain UserControl, unlike the other modals here which derive from ScaledDialog.
        /// </summary>
        public SignOutModal()
        {
            InitializeComponent();
        }
    }
}
