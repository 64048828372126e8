/*
 * Code-behind for the view that ChassisOffControlV2 hosts; its constructor only loads the XAML
 * layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisOffControlV2U2.xaml
    /// </summary>
    public partial class ChassisOffControlV2U2 : UserControl
    {
        public ChassisOffControlV2U2()
        {
            InitializeComponent();
        }
    }
}
