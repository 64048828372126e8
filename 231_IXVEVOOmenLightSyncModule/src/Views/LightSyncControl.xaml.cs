using System.Windows.Controls;

namespace IXVEVO.Omen.LightSyncModule.Views
{
    /// <summary>
    /// Interaction logic for LightSyncControl.xaml
    /// </summary>
    public partial class LightSyncControl : UserControl
    {
        /// <summary>
        /// Top-level view that the module places in the feature region.
        /// </summary>
        public LightSyncControl()
        {
            InitializeComponent();
        }
    }
}
