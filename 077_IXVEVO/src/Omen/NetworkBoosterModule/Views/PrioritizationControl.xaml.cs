using System.Windows.Controls;
using System.Windows.Media.Animation;
using IXVEVO.Omen.NetworkBoosterModule.Models;

namespace IXVEVO.Omen.NetworkBoosterModule.Views
{
    /// <summary>
    /// User specific app control for Network Booster
    /// </summary>
    public partial class PrioritizationControl : UserControl
    {
        public PrioritizationControl()
        {
            InitializeComponent();
            // V2UI is forced visible on construction whatever the XAML sets.
            V2UI.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
