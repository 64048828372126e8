/*
 * Code-behind for the power settings slider user control; it only loads its XAML-defined layout
 * and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// Interaction logic for PowerSettingsSlider.xaml
    /// </summary>
    public partial class PowerSettingsSlider : UserControl
    {
        public PowerSettingsSlider()
        {
            InitializeComponent();
        }
    }
}
