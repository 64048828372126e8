/*
 * Code-behind for the DPI macro creator view; it only loads its XAML.
 */
namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroCreatorDPIControl : System.Windows.Controls.UserControl
    {
        public MacroCreatorDPIControl()
        {
            InitializeComponent();
        }
    }
}
