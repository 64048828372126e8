/*
 * Code-behind for a user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for UnavailableNetworkModal.xaml
    /// </summary>
    public partial class UnavailableNetworkModal : UserControl
    {
        public UnavailableNetworkModal()
        {
            InitializeComponent();
        }
    }
}
