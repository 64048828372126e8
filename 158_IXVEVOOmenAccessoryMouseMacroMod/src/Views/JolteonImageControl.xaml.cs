/*
 * WPF user control whose constructor only loads its XAML markup; all layout and behavior live
 * there.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.Views
{
    /// <summary>
    /// Interaction logic for JolteonImageControl.xaml
    /// </summary>
    public partial class JolteonImageControl : UserControl
    {
        public JolteonImageControl()
        {
            InitializeComponent();
        }
    }
}
