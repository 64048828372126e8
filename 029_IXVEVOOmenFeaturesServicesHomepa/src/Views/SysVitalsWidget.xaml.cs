/*
 * Code-behind for the system vitals widget that loads its markup and reports RAM upgrade
 * interactions to HomeModuleAnalytics. Hovering the upgrade icon sends a hover event. The tip
 * popup becoming visible logs a dialog view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    /// <summary>
    /// Interaction logic for SysVitalsWidget.xaml
    /// </summary>
    public partial class SysVitalsWidget : UserControl
    {
        public SysVitalsWidget()
        {
            InitializeComponent();
        }

        private void UpgradeIcon_MouseEnter(object sender, MouseEventArgs e)
        {
            HomeModuleAnalytics.TrackHoverRAMWidgetUpgradeIconEvent();
        }

        private void PopupTips_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible is tracked; hiding the popup sends nothing.
            if ((bool)e.NewValue)
            {
                HomeModuleAnalytics.TrackRamWigetUpgradeTipView();
            }
        }
    }
}
