/*
 * User control that shows a ChassisColorLoopControlU2 in its ChassisColorLoopContent element.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisColorLoopControl.xaml
    /// </summary>
    public partial class ChassisColorLoopControl : UserControl
    {
        public ChassisColorLoopControl()
        {
            InitializeComponent();

            // Set after InitializeComponent has created the named element.
            ChassisColorLoopContent.Content = new ChassisColorLoopControlU2();
        }
    }
}
