using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views.Widgets
{
    /// <summary>
    ///     Interaction logic for RecentGamesWidget.xaml
    /// </summary>
    public partial class RecentGamesWidget : UserControl
    {
        /// <summary>
        /// Builds the layout from RecentGamesWidget.xaml; named elements are null before this.
        /// </summary>
        public RecentGamesWidget() => InitializeComponent();
    }
}
