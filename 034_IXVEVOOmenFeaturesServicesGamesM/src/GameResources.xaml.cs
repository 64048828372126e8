/*
 * Code-behind for a resource dictionary: when a tile popup opens, keyboard focus moves to its play
 * button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Features.Services.Games.Module
{
    /// <summary>
    /// Interaction logic for GameResources.xaml
    /// </summary>
    public partial class GameResources : ResourceDictionary
    {       
        public  void TilePopupOpened(object sender, System.EventArgs e)
        {           
            var popup = (Popup)sender; 
            var container = (Grid)popup.Child;
            // Requires the popup's child to be a Grid holding an element named PlayBtn; a missing
            // name yields null and Focus then throws.
            var playButton = (Button)container.FindName("PlayBtn");
            playButton.Focus();
        }
    }
}
