using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    /// <summary>
    /// Interaction logic for BoosterWidget.xaml
    /// </summary>
    public partial class BoosterWidget : UserControl
    {
        /// <summary>
        /// Hosts the Boost All toggle and Configure button; the code-behind only loads the XAML.
        /// </summary>
        public BoosterWidget()
        {
            InitializeComponent();
        }
    }
}
