/*
 * Code-behind for a WPF user control that loads its XAML, then hides the element named background.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.OverclockingAMDModule.Views
{
    /// <summary>
    /// OverclockingAMDWelcomeControl.xaml 的互動邏輯
    /// </summary>
    public partial class OverclockingAMDWelcomeControl : UserControl
    {
        public OverclockingAMDWelcomeControl()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the background field is only assigned
            // once the XAML has loaded.
            background.Visibility = Visibility.Collapsed;
        }
    }
}
