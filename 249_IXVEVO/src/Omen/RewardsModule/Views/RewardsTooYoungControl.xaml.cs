/*
 * Code-behind for the rewards view shown when the user is too young; the constructor only loads
 * its XAML.
 */
using IXVEVO.Omen.Core.Common.DPI;
using System.Windows.Controls;

namespace IXVEVO.Omen.RewardsModule.Views
{
    /// <summary>
    /// Interaction logic for RewardsTooYoungControl.xaml
    /// </summary>
    public sealed partial class RewardsTooYoungControl : UserControl
    {
        public RewardsTooYoungControl()
        {
            InitializeComponent();
        }

    }
}
