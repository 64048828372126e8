/*
 * Code-behind for the V2 chassis static color view; the constructor only loads the XAML, so the
 * markup defines the view.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
   
    /// <summary>
    /// Interaction logic for ChassisStaticColorControlV2.xaml
    /// </summary>
    public partial class ChassisStaticColorControlV2 : UserControl
    {
        public ChassisStaticColorControlV2()
        {
            InitializeComponent();
        }
    }
}
