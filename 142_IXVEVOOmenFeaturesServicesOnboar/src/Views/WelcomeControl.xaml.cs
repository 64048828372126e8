/*
 * Code-behind for the welcome view; InitializeComponent loads the content defined in markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Onboarding.Welcome.Module.Views
{
    public partial class WelcomeControl : UserControl
    {
        public WelcomeControl()
        {
            InitializeComponent();
        }
    }
}
