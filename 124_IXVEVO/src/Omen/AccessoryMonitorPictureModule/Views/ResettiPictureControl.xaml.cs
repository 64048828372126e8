/*
 * WPF user control whose appearance is defined solely by its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// ResettiPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class ResettiPictureControl : UserControl
    {
        public ResettiPictureControl()
        {
            // Creates the element tree from that markup.
            InitializeComponent();
        }
    }
}
