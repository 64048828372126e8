/*
 * Code-behind for WinstonMacroControl, which the module adds to FeatureRegion; it only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Views
{
    /// <summary>
    /// Interaction logic for WinstonMacroControl.xaml
    /// </summary>
    public partial class WinstonMacroControl : UserControl
    {
        public WinstonMacroControl()
        {
            InitializeComponent();
        }
    }
}
