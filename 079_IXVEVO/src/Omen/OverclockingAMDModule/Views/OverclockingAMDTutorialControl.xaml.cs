/*
 * Code-behind for a WPF user control that only loads its XAML content and adds no other behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.OverclockingAMDModule.Views
{
    /// <summary>
    /// OverclockingAMDTutorialControl.xaml 的互動邏輯
    /// </summary>
    public partial class OverclockingAMDTutorialControl : UserControl
    {
        public OverclockingAMDTutorialControl()
        {
            InitializeComponent();
        }
    }
}
