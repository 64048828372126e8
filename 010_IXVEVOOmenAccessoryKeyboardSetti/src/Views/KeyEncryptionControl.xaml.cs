/*
 * Code-behind for the key encryption control view; its constructor only loads the component
 * defined in XAML.
 */
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryKeyboardSettingModule.ViewModels;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.Views
{
    /// <summary>
    /// KeyEncryptionControl.xaml 的互動邏輯
    /// </summary>
    public partial class KeyEncryptionControl : UserControl
    {
        public KeyEncryptionControl()
        {
            InitializeComponent();
        }
    }
}
