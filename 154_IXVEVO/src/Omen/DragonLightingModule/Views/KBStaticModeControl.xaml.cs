/*
 * Code-behind for the keyboard static mode view, which loads its XAML and hosts a
 * KBStaticModeControlV2 inside.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
   
    /// <summary>
    /// Interaction logic for KBStaticModeControl.xaml
    /// </summary>
    public partial class KBStaticModeControl : UserControl
    {
        public KBStaticModeControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the named content control; each
            // instance builds its own child.
            KBStaticModeContentControl.Content = new KBStaticModeControlV2();
        }
    }
}
