/*
 * Code-behind for the multi-key macro creator view; it loads its XAML and reports vertical
 * scrolling to its view model.
 */
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroCreatorMultiKeyControl : UserControl
    {
        public MacroCreatorMultiKeyControl()
        {
            InitializeComponent();
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            MacroCreatorControlViewModel macroCreator = DataContext as MacroCreatorControlViewModel;
            if (macroCreator != null)
            {
                // IsScrolling is true for a scroll event with vertical movement and false
                // otherwise, such as horizontal-only or resize events. Nothing happens if
                // DataContext is not a MacroCreatorControlViewModel.
                macroCreator.IsScrolling = e.VerticalChange != 0.0;
            }
        }
    }
}
