/*
 * Code-behind for the Pharah settings view; the constructor only loads the layout that its XAML
 * defines.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryHeadsetPharahSettingsControl.xaml
    /// </summary>
    public partial class AccessoryHeadsetPharahSettingsControl : UserControl
    {
        public AccessoryHeadsetPharahSettingsControl()
        {
            InitializeComponent();
        }
    }
}
