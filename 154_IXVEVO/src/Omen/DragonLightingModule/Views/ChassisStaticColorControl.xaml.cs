/*
 * Code-behind for the chassis static color view, which loads its XAML and hosts a
 * ChassisStaticColorControlV2.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
   
    /// <summary>
    /// Interaction logic for ChassisStaticColorControl.xaml
    /// </summary>
    public partial class ChassisStaticColorControl : UserControl
    {
        public ChassisStaticColorControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the named content control; each
            // instance builds its own child.
            ChassisStaticColorControlContentControl.Content = new ChassisStaticColorControlV2();
        }
    }
}
