/*
 * Code-behind for a XAML-only user control; construction only loads the markup with no added
 * behavior.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisOffControlV2U1.xaml
    /// </summary>
    public partial class ChassisOffControlV2U1 : UserControl
    {
        public ChassisOffControlV2U1()
        {
            InitializeComponent();
        }
    }
}
