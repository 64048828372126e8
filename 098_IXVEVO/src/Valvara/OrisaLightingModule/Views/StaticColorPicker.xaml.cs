/*
 * Code-behind for a user control whose constructor only loads the XAML-defined content and adds no
 * logic.
 */
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.OrisaLightingModule.Views
{
    /// <summary>
    /// StaticColorPicker.xaml 的交互逻辑
    /// </summary>
    public partial class StaticColorPicker : UserControl
    {
        public StaticColorPicker()
        {
            InitializeComponent();
        }
    }
}
