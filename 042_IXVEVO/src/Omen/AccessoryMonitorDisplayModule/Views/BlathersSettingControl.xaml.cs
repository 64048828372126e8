/*
 * Code-behind with no logic; the constructor only loads the markup-defined setting view.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class BlathersSettingControl : UserControl
    {
        public BlathersSettingControl() => InitializeComponent();
    }
}
