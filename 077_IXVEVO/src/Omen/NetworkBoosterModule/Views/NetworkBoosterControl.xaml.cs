using System.Windows.Controls;

namespace IXVEVO.Omen.NetworkBoosterModule.Views
{
    /// <summary>
    /// User root control for NetworkBoosterModule
    /// </summary>
    public partial class NetworkBoosterControl : UserControl
    {
        /// <summary>
        /// Empty root view, shown in the shell's FeatureRegion once the module initializes.
        /// </summary>
        public NetworkBoosterControl()
        {
            InitializeComponent();
        }
    }
}
