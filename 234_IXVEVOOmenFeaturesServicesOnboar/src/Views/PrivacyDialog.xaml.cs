/*
 * Code-behind for the privacy dialog window on ScaledDialog; it only loads its XAML.
 */
using IXVEVO.Omen.SharedSettings.DPI;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Views
{
    internal sealed partial class PrivacyDialog : ScaledDialog
    {
        public PrivacyDialog()
        {
            InitializeComponent();
        }
    }
}
