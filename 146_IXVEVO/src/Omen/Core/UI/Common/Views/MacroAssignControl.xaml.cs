/*
 * Code-behind for the macro assignment view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroAssignControl : UserControl
    {
        public MacroAssignControl()
        {
            InitializeComponent();
        }
    }
}
