/*
 * Code-behind for a WPF user control whose content comes entirely from its markup, loaded by
 * InitializeComponent, with no logic of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.RewardsModule.Controls
{
    /// <summary>
    /// Interaction logic for V3HistoricalRewardsControl.xaml
    /// </summary>
    public sealed partial class V3HistoricalRewardsControl : UserControl
    {
        public V3HistoricalRewardsControl()
        {
            InitializeComponent();
        }
    }
}
