/*
 * Code-behind that only loads the XAML for the custom ARGB lighting view registered with chassis
 * views.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for CustomARGBLightingControl.xaml
    /// </summary>
    public partial class CustomARGBLightingControl : UserControl
    {
        public CustomARGBLightingControl()
        {
            InitializeComponent();
        }
    }
}
