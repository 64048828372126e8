/*
 * Code-behind for a WPF user control that only loads the content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// MacroTutorialControl.xaml 的互動邏輯
    /// </summary>
    public partial class MacroTutorialControl : UserControl
    {
        public MacroTutorialControl()
        {
            InitializeComponent();
        }
    }
}
