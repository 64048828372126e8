/*
 * Code-behind for the Zazu settings view: after loading its XAML, it fills the ZazuContent element
 * with a new ZazuV2UI control.
 */
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryHeadsetZazuSettingsControl.xaml
    /// </summary>
    public partial class AccessoryHeadsetZazuSettingsControl : UserControl
    {
        public AccessoryHeadsetZazuSettingsControl()
        {
            
            InitializeComponent();
            // ZazuContent is assigned by InitializeComponent, so this line must follow that call.
            ZazuContent.Content = new ZazuV2UI();
        }
    }
}
