/*
 * Code-behind for the V2 color-loop view; it only loads its XAML and is created as
 * ChassisColorLoopControl's content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PerseusLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisColorLoopControlV2.xaml
    /// </summary>
    public partial class ChassisColorLoopControlV2 : UserControl
    {
        public ChassisColorLoopControlV2()
        {
            InitializeComponent();
        }
    }
}
