/*
 * Builds the power core awareness user control by loading its XAML layout, with nothing else done
 * in this code-behind.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingPowerCoreAwarenessControl.xaml 的交互逻辑
    /// </summary>
    public partial class AutoOverclockingPowerCoreAwarenessControl : UserControl
    {
        public AutoOverclockingPowerCoreAwarenessControl()
        {
            InitializeComponent();
        }
    }
}
