/*
 * WPF user control whose displayed content is declared wholly in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// RathPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class RathPictureControl : UserControl
    {
        public RathPictureControl()
        {
            // Builds the elements described by the markup.
            InitializeComponent();
        }
    }
}
