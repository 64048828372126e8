/*
 * Code-behind for Woody2MacroControl, which the module adds to FeatureRegion; it only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Views
{
    /// <summary>
    /// Interaction logic for Woody2MacroControl.xaml
    /// </summary>
    public partial class Woody2MacroControl : UserControl
    {
        public Woody2MacroControl()
        {
            InitializeComponent();
        }
    }
}
