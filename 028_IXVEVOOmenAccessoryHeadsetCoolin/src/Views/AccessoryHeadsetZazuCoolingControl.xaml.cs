/*
 * Code-behind for the Zazu headset cooling view. ZazuContent exists only after
 * InitializeComponent, so the new ZazuV2UI is placed in it afterwards.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryHeadsetZazuCoolingControl.xaml
    /// </summary>
    public partial class AccessoryHeadsetZazuCoolingControl : UserControl
    {
        public AccessoryHeadsetZazuCoolingControl()
        {
            InitializeComponent();
            this.ZazuContent.Content = new ZazuV2UI();
        }
    }
}
