/*
 * Code-behind for the ZazuV2UI control hosted by the Zazu settings view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.Views
{
    /// <summary>
    /// Interaction logic for ZazuV2UI.xaml
    /// </summary>
    public partial class ZazuV2UI : UserControl
    {
        public ZazuV2UI()
        {
            InitializeComponent();
        }
    }
}
