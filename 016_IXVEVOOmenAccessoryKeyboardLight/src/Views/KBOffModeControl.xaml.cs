/*
 * Code-behind for KBOffModeControl; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Views
{
    public partial class KBOffModeControl : UserControl
    {
        public KBOffModeControl()
        {
            InitializeComponent();
        }
    }
}
