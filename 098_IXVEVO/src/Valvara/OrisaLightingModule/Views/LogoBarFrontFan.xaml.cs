/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OrisaLightingModule.Views
{
    /// <summary>
    /// LogoBarFrontFan.xaml 的交互逻辑
    /// </summary>
    public partial class LogoBarFrontFan : UserControl
    {
        public LogoBarFrontFan()
        {
            InitializeComponent();
        }
    }
}
