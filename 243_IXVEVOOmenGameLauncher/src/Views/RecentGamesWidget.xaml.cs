/*
 * Code-behind for the RecentGamesWidget view; it only loads its XAML content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    /// Interaction logic for RecentGamesWidget.xaml
    /// </summary>
    public partial class RecentGamesWidget : UserControl
    {
        public RecentGamesWidget()
        {
            InitializeComponent();
        }
    }
}
