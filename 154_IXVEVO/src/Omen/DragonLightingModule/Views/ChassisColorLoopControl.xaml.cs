/*
 * Code-behind for the chassis color loop view, which loads its XAML and shows a
 * ChassisColorLoopControlV2 inside.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
   
    /// <summary>
    /// Interaction logic for ChassisColorLoopControl.xaml
    /// </summary>
    public partial class ChassisColorLoopControl : UserControl
    {
        public ChassisColorLoopControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates the named content control; each
            // instance gets its own new V2 child.
            ChassisColorContentControl.Content = new ChassisColorLoopControlV2();
        }
    }
}
