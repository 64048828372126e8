using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Views
{
    /// <summary>
    ///     A WPF user control for Privacy Dialog.
    /// </summary>
    internal partial class PrivacyView : Border
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="PrivacyView"/> class.
        /// </summary>
        public PrivacyView()
        {
            // Loads the XAML markup for the dialog content.
            InitializeComponent();
        }
    }
}
