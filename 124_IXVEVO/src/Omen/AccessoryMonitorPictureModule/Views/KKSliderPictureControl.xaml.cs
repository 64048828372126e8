/*
 * WPF user control whose content is defined entirely in its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// KKSliderPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class KKSliderPictureControl : UserControl
    {
        public KKSliderPictureControl()
        {
            // Builds the element tree from the compiled markup.
            InitializeComponent();
        }
    }
}
