/*
 * Code-behind for a WPF user control that loads its markup and stops Tab key presses from moving
 * keyboard focus out of or around the control.
 */
using IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// MacroCreatorShortCutControl.xaml 的互動邏輯
    /// </summary>
    public partial class MacroCreatorShortCutControl : UserControl
    {
        public MacroCreatorShortCutControl()
        {
            InitializeComponent();
            PreviewKeyDown += MacroCreatorShortCutControl_PreviewKeyDown;
        }

        private void MacroCreatorShortCutControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels down before child elements get the key, so marking Tab
            // handled here blocks focus navigation for the whole control; Shift+Tab also reports
            // Key.Tab and is blocked too.
            if (e.Key == Key.Tab)
                e.Handled = true;
        }
    }
}
