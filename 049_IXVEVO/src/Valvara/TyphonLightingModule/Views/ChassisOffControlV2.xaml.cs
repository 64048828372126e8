/*
 * User control that fills its ChassisOffContentV2 element with a ChassisOffControlV2U2 view.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisOffControlV2.xaml
    /// </summary>
    public partial class ChassisOffControlV2 : UserControl
    {
        public ChassisOffControlV2()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, which creates the named element from XAML.
            ChassisOffContentV2.Content = new ChassisOffControlV2U2();
        }
    }
}
