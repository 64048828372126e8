/*
 * WPF user control whose code-behind only loads what its XAML declares.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// SlyPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class SlyPictureControl : UserControl
    {
        public SlyPictureControl()
        {
            // Creates the elements described in the XAML.
            InitializeComponent();
        }
    }
}
