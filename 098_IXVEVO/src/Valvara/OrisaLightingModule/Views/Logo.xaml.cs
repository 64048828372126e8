/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OrisaLightingModule.Views
{
    /// <summary>
    /// Logo.xaml 的交互逻辑
    /// </summary>
    public partial class Logo : UserControl
    {
        public Logo()
        {
            InitializeComponent();
        }
    }
}
