/*
 * Code-behind for the circular slider control; the constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.Views
{
    /// <summary>
    /// Interaction logic for CircularSliderControl.xaml
    /// </summary>
    public partial class CircularSliderControl : UserControl
    {
        public CircularSliderControl()
        {
            InitializeComponent();
        }       
    }
}
