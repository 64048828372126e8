/*
 * WPF user control; its visuals come entirely from the paired XAML file.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// RaidenPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class RaidenPictureControl : UserControl
    {
        public RaidenPictureControl()
        {
            // Loads the markup and wires its named elements.
            InitializeComponent();
        }
    }
}
