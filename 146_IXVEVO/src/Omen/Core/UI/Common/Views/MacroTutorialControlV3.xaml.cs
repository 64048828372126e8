/*
 * Code-behind for a WPF user control with no logic of its own beyond loading its XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// MacroTutorialControlV3.xaml 的互動邏輯
    /// </summary>
    public partial class MacroTutorialControlV3 : UserControl
    {
        public MacroTutorialControlV3()
        {
            InitializeComponent();
        }
    }
}
