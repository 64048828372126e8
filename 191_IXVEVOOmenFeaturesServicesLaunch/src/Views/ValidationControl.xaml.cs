/*
 * Code-behind for the validation view, where InitializeComponent loads the layout defined in its
 * XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Launch.Validation.Module.Views
{
    /// <summary>
    /// Interaction logic for ValidationControl.xaml
    /// </summary>
    public partial class ValidationControl : UserControl
    {
        public ValidationControl()
        {
            InitializeComponent();
        }
    }
}
