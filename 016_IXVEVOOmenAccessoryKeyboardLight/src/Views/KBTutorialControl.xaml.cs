/*
 * Code-behind for the tutorial view placed in EntireRegion; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Views
{
    public partial class KBTutorialControl : UserControl
    {
        public KBTutorialControl()
        {
            InitializeComponent();
        }
    }
}
