/*
 * Code-behind that only loads the XAML for the generic main lighting view used by other devices.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ArticunoLightingControl.xaml
    /// </summary>
    public partial class ArticunoLightingControl : UserControl
    {
        public ArticunoLightingControl()
        {
            InitializeComponent();
        }
    }
}
