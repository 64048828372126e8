/*
 * Code-behind for the favorite games widget: the constructor only runs InitializeComponent, with
 * no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    /// Interaction logic for FavoriteGamesWidget.xaml
    /// </summary>
    public partial class FavoriteGamesWidget : UserControl
    {
        public FavoriteGamesWidget()
        {
            InitializeComponent();
        }
    }
}
