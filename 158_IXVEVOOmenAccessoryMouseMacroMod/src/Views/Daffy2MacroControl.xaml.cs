/*
 * WPF user control whose constructor only loads its XAML markup; all layout and behavior live
 * there.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.Views
{
    /// <summary>
    /// Interaction logic for Daffy2MacroControl.xaml
    /// </summary>
    public partial class Daffy2MacroControl : UserControl
    {
        public Daffy2MacroControl()
        {
            InitializeComponent();
        }
    }
}
