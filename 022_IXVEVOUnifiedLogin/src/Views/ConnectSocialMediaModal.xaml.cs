/*
 * Scaled dialog code-behind that only loads its XAML layout.
 */
namespace IXVEVO.UnifiedLogin.Views
{
    public partial class ConnectSocialMediaModal : DPI.ScaledDialog
    {
        public ConnectSocialMediaModal()
        {
            InitializeComponent();
        }
    }
}
