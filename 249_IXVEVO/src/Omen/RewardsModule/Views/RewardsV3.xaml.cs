using System.Windows.Controls;

namespace IXVEVO.Omen.RewardsModule.Views
{
    /// <summary>
    /// IXVEVO Rewards.
    /// </summary>
    public sealed partial class RewardsV3 : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RewardsV3"/> class.
        /// </summary>
        public RewardsV3()
        {
            // Only hosts the RewardsRegion ContentControl; nothing here sets its content.
            InitializeComponent();
        }
    }
}
