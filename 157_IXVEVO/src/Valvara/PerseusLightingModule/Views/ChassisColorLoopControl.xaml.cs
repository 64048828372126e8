/*
 * Code-behind for the chassis color-loop view, whose content host shows a
 * ChassisColorLoopControlV2.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PerseusLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisColorLoopControl.xaml
    /// </summary>
    public partial class ChassisColorLoopControl : UserControl
    {
        public ChassisColorLoopControl()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates ColorLoopContentControl.
            ColorLoopContentControl.Content = new ChassisColorLoopControlV2();
        }
    }
}
