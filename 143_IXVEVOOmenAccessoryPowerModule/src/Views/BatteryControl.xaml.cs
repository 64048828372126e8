/*
 * Code-behind for the battery view; the constructor loads its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryPowerModule.Views
{
    public partial class BatteryControl : UserControl
    {
        public BatteryControl()
        {
            InitializeComponent();
        }
    }
}
