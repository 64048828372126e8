/*
 * Code-behind for EmbargoControl that only loads the XAML content through InitializeComponent.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for EmbargoControl.xaml
    /// </summary>
    public partial class EmbargoControl : UserControl
    {
        public EmbargoControl()
        {
            InitializeComponent();
        }
    }
}
