/*
 * Code-behind for a rewards error view built on ScaledDialog rather than UserControl; its
 * constructor does nothing beyond loading the XAML layout.
 */
using IXVEVO.Omen.Core.Common.DPI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.RewardsModule.Views
{

    /// <summary>
    /// Interaction logic for RewardsErrorControl.xaml
    /// </summary>
    public sealed partial class RewardsErrorControl : ScaledDialog
    {
        public RewardsErrorControl()
        {
            InitializeComponent();
        }

    }
}
