/*
 * Code-behind for the color picker control; constructing it only loads its XAML.
 */
namespace IXVEVO.Omen.TuringLightingModule.Views
{
    /// <summary>
    /// TuringColorPickerControl.xaml 的交互逻辑
    /// </summary>
    public partial class TuringColorPickerControl
    {
        public TuringColorPickerControl()
        {
            InitializeComponent();
        }
    }
}
