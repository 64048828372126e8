/*
 * Code-behind for the power-saving view; constructor loads its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryPowerModule.Views
{
    public partial class PowerSavingControl : UserControl
    {
        public PowerSavingControl()
        {
            InitializeComponent();
        }
    }
}
