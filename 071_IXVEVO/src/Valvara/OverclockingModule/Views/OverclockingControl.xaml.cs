/*
 * Holds the container view that the module places in FeatureRegion. It sets its background from
 * the application resource HighContrast_Module_Grid_BG_2, and its preference handler reapplies
 * that brush when the accessibility category changes, such as a high-contrast switch.
 */
using IXVEVO.Omen.OverclockingModule.Models;
using IXVEVO.Omen.OverclockingModule.ViewModels;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.OverclockingModule.Views
{
    /// <summary>
    /// OverclockingControl.xaml 的交互逻辑
    /// </summary>
    public partial class OverclockingControl : UserControl
    {
        public OverclockingControl()
        {
            InitializeComponent();
            // FindResource throws if the key is missing. The as cast gives null if the resource is
            // not a SolidColorBrush.
            this.Background = Application.Current.FindResource("HighContrast_Module_Grid_BG_2") as System.Windows.Media.SolidColorBrush; 
        }
        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            if (e.Category == UserPreferenceCategory.Accessibility)
            {
                this.Background = Application.Current.FindResource("HighContrast_Module_Grid_BG_2") as System.Windows.Media.SolidColorBrush; // 高对比度主题是否开启
            }
        }
    }
}
