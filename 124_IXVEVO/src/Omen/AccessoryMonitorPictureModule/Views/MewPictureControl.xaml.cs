/*
 * WPF user control; everything it shows is declared in the accompanying XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// MewPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class MewPictureControl : UserControl
    {
        public MewPictureControl()
        {
            // Loads the compiled markup into this control.
            InitializeComponent();
        }
    }
}
