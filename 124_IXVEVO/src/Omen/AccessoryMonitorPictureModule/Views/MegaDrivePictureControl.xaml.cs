/*
 * WPF user control whose layout and visuals come only from its XAML file.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// MegaDrivePictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class MegaDrivePictureControl : UserControl
    {
        public MegaDrivePictureControl()
        {
            // Builds the visual tree described by the XAML.
            InitializeComponent();
        }
    }
}
