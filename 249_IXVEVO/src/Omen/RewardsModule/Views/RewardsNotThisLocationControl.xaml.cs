/*
 * Code-behind for the rewards view shown for a location other than the expected one; the
 * constructor only loads the XAML layout.
 */
using IXVEVO.Omen.Core.Common.DPI;
using System.Windows.Controls;

namespace IXVEVO.Omen.RewardsModule.Views
{
    /// <summary>
    /// Interaction logic for RewardsNotThisLocationControl.xaml
    /// </summary>
    public sealed partial class RewardsNotThisLocationControl : UserControl
    {
        public RewardsNotThisLocationControl()
        {
            InitializeComponent();
        }

    }
}
