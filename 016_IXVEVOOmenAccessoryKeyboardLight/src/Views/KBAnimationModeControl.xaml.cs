/*
 * Code-behind for KBAnimationModeControl; its layout and behaviour all come from its XAML.
 */
using System.Windows.Controls;


namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Views
{
    public partial class KBAnimationModeControl : UserControl
    {
        public KBAnimationModeControl()
        {
            InitializeComponent();
        }
    }
}
