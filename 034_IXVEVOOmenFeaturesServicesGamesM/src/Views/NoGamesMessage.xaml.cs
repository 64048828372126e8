/*
 * Code-behind for the NoGamesMessage view; it only loads its XAML content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    /// <summary>
    /// Interaction logic for NoGamesMessage.xaml
    /// </summary>
    public partial class NoGamesMessage : UserControl
    {
        public NoGamesMessage()
        {
            InitializeComponent();
        }
    }
}
