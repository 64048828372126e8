/*
 * Code-behind for the view that ChassisColorLoopControl hosts; its constructor only loads the XAML
 * layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisColorLoopControlU2.xaml
    /// </summary>
    public partial class ChassisColorLoopControlU2 : UserControl
    {
        public ChassisColorLoopControlU2()
        {
            InitializeComponent();
        }
    }
}
