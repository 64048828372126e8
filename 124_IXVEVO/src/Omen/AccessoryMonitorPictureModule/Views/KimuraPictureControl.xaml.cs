/*
 * Loads the XAML layout, then replaces the content of KimuraPictureControlContent with a new
 * KimuraPictureControlV2; that element exists only after InitializeComponent runs.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// KimuraPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class KimuraPictureControl : UserControl
    {
        public KimuraPictureControl()
        {
            InitializeComponent();

            KimuraPictureControlContent.Content = new KimuraPictureControlV2();
        }
    }
}
