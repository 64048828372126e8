/*
 * Code-behind for a user control whose constructor does nothing beyond loading its XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OrisaLightingModule.Views
{
    /// <summary>
    /// LogoBarFrontFanCpuFan.xaml 的交互逻辑
    /// </summary>
    public partial class LogoBarFrontFanCpuFan : UserControl
    {
        public LogoBarFrontFanCpuFan()
        {
            InitializeComponent();
        }
    }
}
