/*
 * WPF user control with no behavior beyond what its XAML markup declares.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// KimuraPictureControlV2.xaml 的互動邏輯
    /// </summary>
    public partial class KimuraPictureControlV2 : UserControl
    {
        public KimuraPictureControlV2()
        {
            // Loads the markup and creates its named elements.
            InitializeComponent();
        }
    }
}
