/*
 * Code-behind for the game info control: the constructor only runs InitializeComponent and adds no
 * handlers or state.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.UI.Common.UserSettings;
using IXVEVO.Omen.GameLauncher.ViewModels;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    /// Interaction logic for GameInfoControl.xaml
    /// </summary>
    public partial class GameInfoControl : UserControl
    {
        public GameInfoControl()
        {
            InitializeComponent();
        }
    }
}
