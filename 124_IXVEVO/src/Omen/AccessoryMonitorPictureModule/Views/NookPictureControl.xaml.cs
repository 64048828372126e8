/*
 * WPF user control whose code-behind only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// NookPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class NookPictureControl : UserControl
    {
        public NookPictureControl()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
