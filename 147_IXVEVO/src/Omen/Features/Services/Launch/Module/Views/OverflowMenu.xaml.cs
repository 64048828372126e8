/*
 * Shows a pop-out menu when the overflow element is pressed and hides it once the pointer leaves
 * the menu; the menu's visibility is the only state involved.
 */
using System.Windows.Input;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    /// <summary>
    /// Interaction logic for OverFlowMenu.xaml
    /// </summary>
    public partial class OverFlowMenu : UserControl
    {
        public OverFlowMenu()
        {
            InitializeComponent();
        }

        private void Overflow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Menu.Visibility = System.Windows.Visibility.Visible;
        }

        private void Menu_MouseLeave(object sender, MouseEventArgs e)
        {
            // Collapsed rather than Hidden, so the closed menu takes no layout space.
            this.Menu.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
