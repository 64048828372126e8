/*
 * Code-behind for a Versus authentication view; the constructor only loads the XAML layout, with
 * any behavior left to the markup and its bindings.
 */
using IXVEVO.Omen.RewardsModule.ViewModels;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.RewardsModule.Views
{
    /// <summary>
    /// Interaction logic for VersusAuthControl.xaml
    /// </summary>
    public sealed partial class VersusAuthControl : UserControl
    {
        public VersusAuthControl()
        {
            InitializeComponent();
        }
    }
}
