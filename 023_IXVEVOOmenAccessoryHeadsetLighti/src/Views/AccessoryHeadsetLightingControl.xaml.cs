/*
 * Loads the base headset lighting XAML, then makes its V2UI element visible; this must follow
 * InitializeComponent, which creates that element.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.Views
{
    public partial class AccessoryHeadsetLightingControl : UserControl
    {

        public AccessoryHeadsetLightingControl()
        {
            InitializeComponent();
            V2UI.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
