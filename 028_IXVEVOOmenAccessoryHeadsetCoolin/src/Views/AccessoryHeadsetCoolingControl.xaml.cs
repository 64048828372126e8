/*
 * Code-behind for the standard headset cooling view; the constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;
using System.Windows.Threading;

namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryHeadsetCoolingControl.xaml
    /// </summary>
    public partial class AccessoryHeadsetCoolingControl : UserControl
    {
        public AccessoryHeadsetCoolingControl()
        {
            InitializeComponent();
        }
    }
}
