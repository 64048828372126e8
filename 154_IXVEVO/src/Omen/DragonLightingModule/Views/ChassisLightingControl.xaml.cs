/*
 * Code-behind for the chassis lighting view, which loads its XAML and hosts a
 * ChassisLightingControlV2 in its content control.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisLightingControl.xaml
    /// </summary>
    public partial class ChassisLightingControl : UserControl
    {
        public ChassisLightingControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the named content control; each
            // instance gets a fresh child.
            ChassisLightingControlContentControl.Content = new ChassisLightingControlV2();
        }
    }
}
