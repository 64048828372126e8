using System;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Games.Views
{
    /// <summary>
    /// Interaction logic for SortAndGroupByControl.xaml: the library's sort-and-group menu.
    /// </summary>
    public partial class SortAndGroupByControl : UserControl
    {
        /// <summary>
        /// Raised when the menu's popup closes; the library view model then marks the menu closed.
        /// </summary>
        public static EventHandler<string> PopupClosed;

        public SortAndGroupByControl()
        {
            InitializeComponent();
        }
    }
}
