/*
 * WPF user control with its whole appearance described in its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// PaRappaPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class PaRappaPictureControl : UserControl
    {
        public PaRappaPictureControl()
        {
            // Builds the element tree from that markup.
            InitializeComponent();
        }
    }
}
