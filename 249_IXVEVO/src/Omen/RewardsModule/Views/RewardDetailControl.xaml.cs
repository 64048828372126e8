/*
 * Code-behind for a rewards detail view; its constructor only loads the XAML layout, so the view's
 * behavior comes from markup and bindings.
 */
using IXVEVO.Omen.Core.Common.DPI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.RewardsModule.Views
{
    /// <summary>
    /// Interaction logic for RewardDetailControl.xaml
    /// </summary>
    public sealed partial class RewardDetailControl : UserControl
    {
        public RewardDetailControl()
        {
            InitializeComponent();
        }
    }
}
