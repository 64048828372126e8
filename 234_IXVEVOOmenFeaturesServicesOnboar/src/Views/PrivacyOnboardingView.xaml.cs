using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Views
{
    /// <summary>
    ///     A WPF user control for Privacy Onboarding Popup.
    /// </summary>
    internal sealed partial class PrivacyOnboardingView : Border
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="PrivacyOnboardingView"/> class.
        /// </summary>
        public PrivacyOnboardingView()
        {
            // The background brush is named in XAML so it can be set from code.
            InitializeComponent();
        }
    }
}
