using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views.Widgets
{
    /// <summary>
    ///     Interaction logic for FavoriteGamesWidget.xaml
    /// </summary>
    public partial class FavoriteGamesWidget : UserControl
    {
        /// <summary>
        /// Loads the markup from FavoriteGamesWidget.xaml; named elements stay null until this call
        /// returns.
        /// </summary>
        public FavoriteGamesWidget() => InitializeComponent();
    }
}
