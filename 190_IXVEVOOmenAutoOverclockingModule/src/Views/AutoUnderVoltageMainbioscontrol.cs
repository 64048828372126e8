/*
 * Loads the XAML layout of the main undervoltage BIOS control, with nothing beyond
 * InitializeComponent in this code.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoUnderVoltageMainBIOSControl.xaml 的交互逻辑
    /// </summary>
    public partial class AutoUnderVoltageMainBIOSControl : UserControl
    {
        public AutoUnderVoltageMainBIOSControl()
        {
            InitializeComponent();
        }
    }
}
