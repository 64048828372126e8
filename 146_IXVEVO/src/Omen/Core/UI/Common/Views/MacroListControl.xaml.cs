/*
 * Code-behind for a WPF user control with no logic of its own beyond loading its XAML-defined
 * content.
 */
using Prism.Ioc;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// MacroListControl.xaml 的互動邏輯
    /// </summary>
    public partial class MacroListControl : UserControl
    {
        public MacroListControl()
        {
            InitializeComponent();
        }
    }
}
