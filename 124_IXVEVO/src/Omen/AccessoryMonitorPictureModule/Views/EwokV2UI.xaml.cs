/*
 * Inner control that EwokPictureControl sets as its EwokContent; its constructor only loads its
 * XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// EwokV2UI.xaml 的互動邏輯
    /// </summary>
    public partial class EwokV2UI : UserControl
    {
        public EwokV2UI()
        {
            InitializeComponent();
        }
    }
}
