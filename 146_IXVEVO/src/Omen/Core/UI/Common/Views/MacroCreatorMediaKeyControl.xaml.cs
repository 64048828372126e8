/*
 * Code-behind for the media-key macro creator view; it only loads its XAML.
 */
namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroCreatorMediaKeyControl : System.Windows.Controls.UserControl
    {
        public MacroCreatorMediaKeyControl()
        {
            InitializeComponent();
        }
    }
}
