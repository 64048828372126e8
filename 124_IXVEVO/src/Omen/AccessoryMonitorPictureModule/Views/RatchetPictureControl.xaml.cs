/*
 * WPF user control whose code-behind adds nothing beyond loading its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// RatchetPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class RatchetPictureControl : UserControl
    {
        public RatchetPictureControl()
        {
            // Creates the visual tree from the compiled markup.
            InitializeComponent();
        }
    }
}
