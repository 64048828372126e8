/*
 * Code-behind for a WPF user control that loads its markup and stops Tab key presses from moving
 * keyboard focus within or out of it.
 */
using IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// MacroCreatorTextControl.xaml 的互動邏輯
    /// </summary>
    public partial class MacroCreatorTextControl : UserControl
    {
        public MacroCreatorTextControl()
        {
            InitializeComponent();
            PreviewKeyDown += MacroCreatorTextControl_PreviewKeyDown;
        }

        private void MacroCreatorTextControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling the tunneling preview event cancels Tab before any child element reacts to
            // it, and this covers Shift+Tab as well, since that also reports Key.Tab.
            if(e.Key == Key.Tab)
                e.Handled = true;
        }
    }
}
