/*
 * Code-behind for a rewards dashboard view whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.RewardsModule.Views
{
    public sealed partial class RewardsDashboardControlV3 : UserControl
    {
        public RewardsDashboardControlV3()
        {
            InitializeComponent();
        }
    }
}
