/*
 * Code-behind for a user control whose constructor does nothing beyond loading its XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OrisaLightingModule.Views
{
    /// <summary>
    /// LogoBarFrontFanCooler.xaml 的交互逻辑
    /// </summary>
    public partial class LogoBarFrontFanCooler : UserControl
    {
        public LogoBarFrontFanCooler()
        {
            InitializeComponent();
        }
    }
}
