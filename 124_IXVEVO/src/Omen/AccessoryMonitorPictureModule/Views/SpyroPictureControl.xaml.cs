/*
 * WPF user control; everything it displays is declared in its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// SpyroPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class SpyroPictureControl : UserControl
    {
        public SpyroPictureControl()
        {
            // Builds the element tree from the compiled markup.
            InitializeComponent();
        }
    }
}
