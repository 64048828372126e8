/*
 * WPF user control whose constructor only loads its XAML markup; all layout and behavior live
 * there.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.Views
{
    /// <summary>
    /// Interaction logic for Drake2ImageControl.xaml
    /// </summary>
    public partial class Drake2ImageControl : UserControl
    {
        public Drake2ImageControl()
        {
            InitializeComponent();
        }
    }
}
