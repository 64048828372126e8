/*
 * Code-behind for the blocking overlay view, where InitializeComponent loads the layout defined in
 * its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Launch.Validation.Module.Views
{
    /// <summary>
    /// Interaction logic for BlockUIControl.xaml
    /// </summary>
    public partial class BlockUIControl : UserControl
    {
        public BlockUIControl()
        {
            InitializeComponent();
        }
    }
}
