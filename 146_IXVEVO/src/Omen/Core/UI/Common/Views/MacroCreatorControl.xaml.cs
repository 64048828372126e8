/*
 * Code-behind for the macro creator view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroCreatorControl : UserControl
    {
        public MacroCreatorControl()
        {
            InitializeComponent();
        }
    }
}
