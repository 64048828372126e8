/*
 * Code-behind user control whose constructor only builds the XAML-defined content, adding no
 * behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Views
{
    /// <summary>
    /// PipTooltipControl.xaml 的解析逻辑
    /// </summary>
    public partial class PipTooltipControl : UserControl
    {
        public PipTooltipControl()
        {
            InitializeComponent();
        }
    }
}
