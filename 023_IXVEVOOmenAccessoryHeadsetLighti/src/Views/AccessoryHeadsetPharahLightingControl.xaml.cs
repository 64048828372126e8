/*
 * Code-behind for the Pharah lighting view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.Views
{
    public partial class AccessoryHeadsetPharahLightingControl : UserControl
    {
        public AccessoryHeadsetPharahLightingControl()
        {
            InitializeComponent();
        }
    }
}
