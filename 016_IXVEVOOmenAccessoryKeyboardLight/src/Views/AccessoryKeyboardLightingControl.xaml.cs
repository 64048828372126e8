/*
 * Code-behind for the main lighting view; it only builds the layout declared in XAML.
 */
using System.Windows.Controls;


namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Views
{
    public partial class AccessoryKeyboardLightingControl : UserControl
    {
        public AccessoryKeyboardLightingControl()
        {
            InitializeComponent();
        }
    }
}
