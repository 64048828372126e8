/*
 * Code-behind for the macro key editor view that MacrosModule registers in EntireRegion; it only
 * loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.MacrosModule.ViewModels;

namespace IXVEVO.Omen.MacrosModule.Views
{
    public partial class MacroKeyEditor : UserControl
    {
        public MacroKeyEditor()
        {
            InitializeComponent();
        }
    }
}
