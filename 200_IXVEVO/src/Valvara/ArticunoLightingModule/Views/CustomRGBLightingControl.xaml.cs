/*
 * Code-behind that only loads the XAML for the custom RGB lighting view registered with chassis
 * views.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for CustomRGBLightingControl.xaml
    /// </summary>
    public partial class CustomRGBLightingControl : UserControl
    {
        public CustomRGBLightingControl()
        {
            InitializeComponent();
        }
    }
}
