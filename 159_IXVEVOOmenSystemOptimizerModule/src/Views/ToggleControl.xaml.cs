using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    /// <summary>
    /// Interaction logic for ToggleControl.xaml
    /// </summary>
    public partial class ToggleControl : UserControl
    {
        /// <summary>
        /// The code-behind only loads the XAML.
        /// </summary>
        public ToggleControl()
        {
            InitializeComponent();
        }
    }
}
