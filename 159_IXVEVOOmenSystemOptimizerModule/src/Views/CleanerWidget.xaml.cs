using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    /// <summary>
    /// Interaction logic for CleanerWidget.xaml
    /// </summary>
    public partial class CleanerWidget : UserControl
    {
        /// <summary>
        /// Hosts the scan and clean buttons and last-cleaned text; no code-behind logic.
        /// </summary>
        public CleanerWidget()
        {
            InitializeComponent();
        }
    }
}
