/*
 * Code-behind for a XAML-only user control; the constructor loads the markup and adds no logic.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisColorLoopControlU1.xaml
    /// </summary>
    public partial class ChassisColorLoopControlU1 : UserControl
    {
        public ChassisColorLoopControlU1()
        {
            InitializeComponent();
        }
    }
}
