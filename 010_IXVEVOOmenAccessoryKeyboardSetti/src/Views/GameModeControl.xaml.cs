/*
 * Code-behind for the game mode control view; it only loads the component defined in XAML.
 */
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryKeyboardSettingModule.ViewModels;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.Views
{
    /// <summary>
    /// GameModeControl.xaml 的互動邏輯
    /// </summary>
    public partial class GameModeControl : UserControl
    {
        public GameModeControl()
        {
            InitializeComponent();
        }
    }
}
