/*
 * Code-behind for the McCree power view; constructor loads its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryPowerModule.Views
{
    public partial class McCreePowerControl : UserControl
    {
        public McCreePowerControl()
        {
            InitializeComponent();
        }
    }
}
