/*
 * Inner control that JawaPictureControl sets as its JawaContent; its constructor only loads its
 * XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// JawaV2UI.xaml 的互動邏輯
    /// </summary>
    public partial class JawaV2UI : UserControl
    {
        public JawaV2UI()
        {
            InitializeComponent();
        }
    }
}
