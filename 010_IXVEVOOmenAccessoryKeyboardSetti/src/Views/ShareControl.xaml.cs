/*
 * Code-behind for the share control view; its constructor does nothing beyond loading the
 * component defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryKeyboardSettingModule.ViewModels;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.Views
{
    /// <summary>
    /// ShareControl.xaml 的互動邏輯
    /// </summary>
    public partial class ShareControl : UserControl
    {
        public ShareControl()
        {
            InitializeComponent();
        }
    }
}
