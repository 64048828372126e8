/*
 * Code-behind for the V2 chassis lighting view; the constructor only loads the XAML, so the markup
 * defines the view.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisLightingControlV2.xaml
    /// </summary>
    public partial class ChassisLightingControlV2 : UserControl
    {
        public ChassisLightingControlV2()
        {
            InitializeComponent();
        }
    }
}
