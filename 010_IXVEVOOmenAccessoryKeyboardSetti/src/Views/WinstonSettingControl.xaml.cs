/*
 * Code-behind for the Winston settings view that the module adds to the feature region; it only
 * loads the XAML.
 */
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryKeyboardSettingModule.ViewModels;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.Views
{
    /// <summary>
    /// WinstonSettingControl.xaml 的互動邏輯
    /// </summary>
    public partial class WinstonSettingControl : UserControl
    {
        public WinstonSettingControl()
        {
            InitializeComponent();
        }
    }
}
