/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OrisaLightingModule.Views
{
    /// <summary>
    /// LogoBarCooler.xaml 的交互逻辑
    /// </summary>
    public partial class LogoBarCooler : UserControl
    {
        public LogoBarCooler()
        {
            InitializeComponent();
        }
    }
}
