/*
 * Code-behind for the mask user control that the module places in "MiniMaskRegion"; it only loads
 * its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.MiniShellMaskModule.Views
{
    /// <summary>
    /// Interaction logic for MiniShellMaskControl.xaml
    /// </summary>
    public partial class MiniShellMaskControl : UserControl
    {
        public MiniShellMaskControl()
        {
            InitializeComponent();
        }
    }
}
