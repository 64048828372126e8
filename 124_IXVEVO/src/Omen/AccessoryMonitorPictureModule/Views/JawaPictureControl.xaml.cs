/*
 * Loads the XAML layout, then places a new JawaV2UI into JawaContent; that element exists only
 * after InitializeComponent runs.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// JawaPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class JawaPictureControl : UserControl
    {
        public JawaPictureControl()
        {
            InitializeComponent();

            JawaContent.Content = new JawaV2UI();
        }
    }
}
