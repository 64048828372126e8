/*
 * Code-behind for a WPF user control built entirely from its markup through InitializeComponent;
 * unlike the other two controls, it is not sealed.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.RewardsModule.Controls
{
    /// <summary>
    /// Interaction logic for V3InProgressRewardsControl.xaml
    /// </summary>
    public partial class V3InProgressRewardsControl : UserControl
    {
        public V3InProgressRewardsControl()
        {
            InitializeComponent();
        }
    }
}
