/*
 * WPF user control whose content and layout come from its XAML file.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// SpikePictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class SpikePictureControl : UserControl
    {
        public SpikePictureControl()
        {
            // Loads the markup and builds its visual tree.
            InitializeComponent();
        }
    }
}
