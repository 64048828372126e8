/*
 * Region view for "SignIn". It places a new SignInV2 control into its content host.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Views
{
    public partial class SignIn : UserControl
    {
        public SignIn()
        {
            InitializeComponent();
            content.Content = new SignInV2();
        }
    }
}
