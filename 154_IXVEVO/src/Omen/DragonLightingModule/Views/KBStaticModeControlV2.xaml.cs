/*
 * Code-behind for the V2 keyboard static mode view; the constructor only loads the XAML, so the
 * markup defines the view.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
   
    /// <summary>
    /// Interaction logic for KBStaticModeControlV2.xaml
    /// </summary>
    public partial class KBStaticModeControlV2 : UserControl
    {
        public KBStaticModeControlV2()
        {
            InitializeComponent();
        }
    }
}
