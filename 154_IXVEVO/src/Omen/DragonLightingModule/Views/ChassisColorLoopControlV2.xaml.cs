/*
 * Code-behind for the V2 chassis color loop view; the constructor only loads the XAML, so the
 * markup defines the view.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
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
