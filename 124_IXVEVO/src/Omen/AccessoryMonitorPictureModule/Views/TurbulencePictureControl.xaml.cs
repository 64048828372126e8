/*
 * WPF user control that places a new TurbulencePictureControlV2 inside its XAML-defined layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// TurbulencePictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class TurbulencePictureControl : UserControl
    {
        public TurbulencePictureControl()
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates the named TurbulencePictureContent
            // element.
            TurbulencePictureContent.Content = new TurbulencePictureControlV2();
        }
    }
}
