/*
 * Code-behind for the keyboard animation mode view, which loads its XAML and hosts a
 * KBAnimationModeControlV2 inside.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
   
    /// <summary>
    /// Interaction logic for KBAnimationModeControl.xaml
    /// </summary>
    public partial class KBAnimationModeControl : UserControl
    {
        public KBAnimationModeControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the named content control; each
            // instance builds its own child.
            KBAnimationModeContentControl.Content = new KBAnimationModeControlV2();
        }
    }
}
