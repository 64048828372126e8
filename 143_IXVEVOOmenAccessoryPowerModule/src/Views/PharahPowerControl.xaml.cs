/*
 * Code-behind for the Pharah power view; constructor loads its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryPowerModule.Views
{
    public partial class PharahPowerControl : UserControl
    {
        public PharahPowerControl()
        {
            InitializeComponent();
        }
    }
}
