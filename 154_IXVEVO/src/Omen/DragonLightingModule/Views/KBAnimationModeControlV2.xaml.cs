/*
 * Code-behind for the V2 keyboard animation mode view; the constructor only loads the XAML, so the
 * markup defines the view.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
   
    /// <summary>
    /// Interaction logic for KBAnimationModeControlV2.xaml
    /// </summary>
    public partial class KBAnimationModeControlV2 : UserControl
    {
        public KBAnimationModeControlV2()
        {
            InitializeComponent();
        }
    }
}
