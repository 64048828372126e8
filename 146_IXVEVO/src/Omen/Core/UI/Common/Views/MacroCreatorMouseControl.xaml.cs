/*
 * Code-behind for the mouse macro creator view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroCreatorMouseControl : UserControl
    {
        public MacroCreatorMouseControl()
        {
            InitializeComponent();
        }
    }
}
