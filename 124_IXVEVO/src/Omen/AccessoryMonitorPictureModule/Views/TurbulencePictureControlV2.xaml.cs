/*
 * WPF user control with XAML-only content; TurbulencePictureControl creates one as its embedded
 * content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// TurbulencePictureControlV2.xaml 的互動邏輯
    /// </summary>
    public partial class TurbulencePictureControlV2 : UserControl
    {
        public TurbulencePictureControlV2()
        {
            // Loads the compiled markup.
            InitializeComponent();
        }
    }
}
